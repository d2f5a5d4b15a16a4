// Stand-in for the ETS SDK: the open ETS project, its devices and the add-in data stored in it.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Network;

namespace Knx.Ets.Sdk.Project
{
    /// <summary>
    /// Keeps a project in memory. A new Device adds itself to the given project's Devices and
    /// shares its Root, whose CreateDeviceManagement ignores connectionLess and sizes the
    /// connection by ReadMaxApduLength, 55 unless set. AddinDataCollection's indexer gives the
    /// first item with the id, or null, and Add appends even when the id exists. Setting
    /// CompletionStatus raises PropertyChanged every time, even when the value is unchanged.
    /// </summary>
    public class Project : DomObject
    {
        public Project()
        {
            Root = new ProjectRoot();
        }

        public ProjectRoot Root { get; }

        public AddinDataCollection AddinData { get; } = new AddinDataCollection();

        /// <summary>The devices of the project.</summary>
        public List<Device> Devices { get; } = new List<Device>();
    }

    /// <summary>The root of the project: bus access and master data.</summary>
    public class ProjectRoot
    {
        public KnxMasterData KnxMasterData { get; } = new KnxMasterData();

        public DeviceManagement CreateDeviceManagement(Device device, bool connectionLess)
        {
            return new DeviceManagement(device.ReadMaxApduLength);
        }
    }

    public class Device : DomObject, INotifyPropertyChanged
    {
        private CompletionStatus completionStatus;

        public Device(Project project)
        {
            Root = project.Root;
            project.Devices.Add(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectRoot Root { get; }

        public string Comment { get; set; }

        public CompletionStatus CompletionStatus
        {
            get => completionStatus;
            set
            {
                completionStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CompletionStatus)));
            }
        }

        public List<ParameterInstanceRef> ParameterInstanceRefs { get; } = new List<ParameterInstanceRef>();

        public List<ComObjectInstanceRef> ComObjectInstanceRefs { get; } = new List<ComObjectInstanceRef>();

        /// <summary>The largest APDU the device takes, read from it.</summary>
        public int ReadMaxApduLength { get; set; } = 55;
    }

    public class AddinDataItem
    {
        public string Id { get; set; }

        public byte[] Data { get; set; }
    }

    /// <summary>The data that add-ins keep in the project, by id.</summary>
    public class AddinDataCollection : IEnumerable<AddinDataItem>
    {
        private readonly List<AddinDataItem> items = new List<AddinDataItem>();

        public AddinDataItem this[string id] => items.FirstOrDefault(i => i.Id == id);

        public void Add(string id, byte[] data)
        {
            items.Add(new AddinDataItem { Id = id, Data = data });
        }

        public void Delete(AddinDataItem item)
        {
            items.Remove(item);
        }

        public IEnumerator<AddinDataItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ParameterInstanceRef : DomObject
    {
        public bool IsActive { get; set; }
    }

    public class ComObjectInstanceRef : DomObject
    {
        public int ObjectSize { get; set; }

        public RefCollection DatapointTypes { get; } = new RefCollection();
    }

    /// <summary>The datapoint types and subtypes a group object refers to.</summary>
    public class RefCollection : IEnumerable<DomObject>, INotifyCollectionChanged
    {
        private readonly ObservableCollection<DomObject> items = new ObservableCollection<DomObject>();

        public RefCollection()
        {
            items.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void AddDatapointType(DatapointType dpt) => items.Add(dpt);

        public void AddDatapointSubType(DatapointSubtype dpst) => items.Add(dpst);

        public void RemoveDatapointTypes(IEnumerable<DatapointType> dpts)
        {
            foreach (var dpt in dpts) items.Remove(dpt);
        }

        public void RemoveDatapointSubtypes(IEnumerable<DatapointSubtype> dpsts)
        {
            foreach (var dpst in dpsts) items.Remove(dpst);
        }

        public IEnumerator<DomObject> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
