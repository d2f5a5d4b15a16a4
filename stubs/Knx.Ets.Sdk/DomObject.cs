// Stand-in for the ETS SDK: the base of the objects of an ETS project and its master data.
namespace Knx.Ets.Sdk
{
    public abstract class DomObject
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
