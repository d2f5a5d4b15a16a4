/*
 * Presents one device to the view: its active parameter references, its com object references as a
 * navigable view, and the master-data datapoint types and subtypes whose size matches the current
 * com object. Moving the current com object rebuilds that datapoint list, and replacing the list
 * disposes the previous wrappers. Changes to the device's CompletionStatus are relayed as this
 * wrapper's own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using DaliGatewayConfiguration.Common;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class DeviceWrapper : ViewModelBase
    {
        private readonly Device _device;

        private readonly CollectionViewSource _parameterRefViewSource;

        private readonly CollectionViewSource _comObjectSource;

        private IEnumerable<DataPointWrapper> _dataPointTypes;

        public DeviceWrapper(Device device)
        {
            _device = device;
            // Runs on every construction, so when a list of devices is wrapped, the last one
            // wrapped is the last device passed to SetNowDevice.
            DcaAppMain.SetNowDevice(device);
            _device.PropertyChanged += DeviceOnPropertyChanged;
            _parameterRefViewSource = new CollectionViewSource { Source = _device.ParameterInstanceRefs };
            _parameterRefViewSource.Filter += OnParameterRefViewSourceOnFilter;
            _comObjectSource = new CollectionViewSource { Source = _device.ComObjectInstanceRefs };
            // The handler is attached to the View, so navigating the com object view is what
            // triggers a datapoint rebuild; no list exists until the current item first changes.
            _comObjectSource.View.CurrentChanged += ActiveComObjectRefChanged;
        }

        private void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "CompletionStatus")
            {
                OnPropertyChanged(nameof(CompletionStatus));
            }
        }

        private void ActiveComObjectRefChanged(object sender, EventArgs eventArgs)
        {
            // A current item that is not a ComObjectInstanceRef, such as null after moving past
            // the end, keeps the previous datapoint list.
            if (ActiveComObjects.CurrentItem is ComObjectInstanceRef coInstance)
            {
                // Builds one wrapper per master-data type and one per each of its subtypes, all
                // tied to coInstance; a type with two subtypes yields three wrappers.
                DatapointTypes = (from dpst in _device.Root.KnxMasterData.DatapointTypes.SelectMany(GetDataPointTypes)
                                  select new DataPointWrapper(coInstance, dpst)).ToList();
                // Hides entries whose size differs from the com object's; the filter applies to
                // the default view of the new list, not to the list itself.
                CollectionViewSource.GetDefaultView(DatapointTypes).Filter = o => ((DataPointWrapper)o).HasCorrectLength;
            }
        }

        private IEnumerable<DomObject> GetDataPointTypes(DatapointType dpt)
        {
            yield return dpt;
            foreach (var dpst in dpt.DatapointSubtypes)
            {
                yield return dpst;
            }
        }

        public string DisplayName => _device != null ? _device.ToString() : string.Empty;

        public CompletionStatus CompletionStatus => _device != null ? _device.CompletionStatus : 0;

        private void OnParameterRefViewSourceOnFilter(object sender, FilterEventArgs args)
        {
            // Only parameter references whose IsActive is true appear in ParameterRef.
            args.Accepted = ((ParameterInstanceRef)args.Item).IsActive;
        }

        public ICollectionView ParameterRef => _parameterRefViewSource != null ? _parameterRefViewSource.View : null;

        public ICollectionView ActiveComObjects => _comObjectSource != null ? _comObjectSource.View : null;

        public IEnumerable<DataPointWrapper> DatapointTypes
        {
            get => _dataPointTypes;

            set
            {
                // Compares by reference, so assigning the same list again neither disposes nor
                // notifies.
                if (_dataPointTypes != value)
                {
                    if (_dataPointTypes != null)
                    {
                        foreach (var dptype in _dataPointTypes)
                        {
                            // Disposing unhooks each old wrapper from the com object's datapoint
                            // collection events.
                            dptype.Dispose();
                        }
                    }

                    _dataPointTypes = value;
                    OnPropertyChanged(nameof(DatapointTypes));
                }
            }
        }

        public override void Dispose()
        {
            // Unhooks from the device so its property changes no longer reach this wrapper.
            _device.PropertyChanged -= DeviceOnPropertyChanged;
            base.Dispose();
        }
    }
}
