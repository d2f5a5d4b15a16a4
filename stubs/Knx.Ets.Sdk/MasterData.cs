// Stand-in for the ETS SDK: the KNX master data (datapoint types and their subtypes).
using System.Collections.Generic;

namespace Knx.Ets.Sdk.MasterData
{
    public class KnxMasterData
    {
        public List<DatapointType> DatapointTypes { get; } = new List<DatapointType>();
    }

    public class DatapointType : DomObject
    {
        public int ObjectSize { get; set; }

        public List<DatapointSubtype> DatapointSubtypes { get; } = new List<DatapointSubtype>();
    }

    public class DatapointSubtype : DomObject
    {
        public DatapointType Parent { get; set; }
    }
}
