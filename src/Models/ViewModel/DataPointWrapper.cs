using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    /// <summary>
    /// One datapoint type or subtype offered for one com object instance. IsSelected mirrors
    /// whether it is in that instance's DatapointTypes.
    /// </summary>
    public class DataPointWrapper : ViewModelBase
    {
        private bool _isSelected;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointWrapper"/> class. 
        /// </summary>
        /// <param name="parentInstanceRef"> The parent instance reference. </param>
        /// <param name="datapoint"> The datapoint. </param>
        public DataPointWrapper(ComObjectInstanceRef parentInstanceRef, DomObject datapoint)
        {
            ComObjectInstance = parentInstanceRef;
            DataPointType = datapoint;

            // Initial state is read from current membership, so a wrapper built later still shows
            // earlier choices.
            _isSelected = ((IEnumerable<DomObject>)parentInstanceRef.DatapointTypes).Contains(datapoint);

            // Changes to the datapoint types made through other instances of the com object ref must also be refreshed
            ((RefCollection)parentInstanceRef.DatapointTypes).CollectionChanged += DatapointTypesOnCollectionChanged;
        }

        /// <summary>
        /// This handler updates only the field and the notification, not the IsSelected setter.
        /// That way an outside change is never written back to the com object.
        /// </summary>
        private void DatapointTypesOnCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            //Check if the current datatype has been added or removed to the comobject
            if (args.NewItems != null && args.NewItems.Contains(DataPointType))
            {
                _isSelected = true;
                OnPropertyChanged(nameof(IsSelected));
            }
            else if (args.OldItems != null && args.OldItems.Contains(DataPointType))
            {
                _isSelected = false;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private ComObjectInstanceRef ComObjectInstance { get; set; }

        private DomObject DataPointType { get; set; }

        /// <summary>
        /// A subtype has no size of its own, so its parent type's ObjectSize is compared. Any other
        /// object, or null after Dispose, gives false.
        /// </summary>
        public bool HasCorrectLength
        {
            get
            {
                if (DataPointType is DatapointType dptype)
                    return dptype.ObjectSize == ComObjectInstance.ObjectSize;

                if (DataPointType is DatapointSubtype dpstype)
                    return dpstype.Parent.ObjectSize == ComObjectInstance.ObjectSize;

                return false;
            }
        }

        public string Text => DataPointType != null ? DataPointType.ToString() : string.Empty;

        public bool IsSubType => DataPointType != null && DataPointType is DatapointSubtype;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Assigning the current value does nothing, so no add or remove reaches the com
                // object.
                if (_isSelected != value)
                {
                    _isSelected = value;

                    if (value)
                    {
                        // DataPointType must be a DatapointType or a DatapointSubtype. The subtype
                        // test decides which cast runs.
                        if (IsSubType)
                        {
                            AddDatapointSubtypeToComObject((DatapointSubtype)DataPointType);
                        }
                        else
                        {
                            AddDatapointTypeToComObject((DatapointType)DataPointType);
                        }
                    }
                    else
                    {
                        if (IsSubType)
                        {
                            RemoveDatapointSubtypeFromComObject((DatapointSubtype)DataPointType);
                        }
                        else
                        {
                            RemoveDatapointTypeFromComObject((DatapointType)DataPointType);
                        }
                    }


                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Adds the datapoint type to com object.
        /// </summary>
        /// <param name="dpt"> The dpt. </param>
        public void AddDatapointTypeToComObject(DatapointType dpt)
        {
            // ComObjectInstance is null after Dispose, so this and the methods below then do
            // nothing.
            if (ComObjectInstance != null)
            {
                ComObjectInstance.DatapointTypes.AddDatapointType(dpt);
            }
        }

        /// <summary>
        /// Adds the datapoint subtype to com object.
        /// </summary>
        /// <param name="dpt"> The dpt. </param>
        public void AddDatapointSubtypeToComObject(DatapointSubtype dpt)
        {
            if (ComObjectInstance != null)
            {
                ComObjectInstance.DatapointTypes.AddDatapointSubType(dpt);
            }
        }

        /// <summary>
        /// Removes the datapoint type from com object.
        /// </summary>
        /// <param name="dpt"> The dpt. </param>
        public void RemoveDatapointTypeFromComObject(DatapointType dpt)
        {
            if (ComObjectInstance != null)
            {
                // The remove API takes a collection, so the single type is wrapped in a
                // one-element array.
                ComObjectInstance.DatapointTypes.RemoveDatapointTypes(new[] { dpt });
            }
        }

        /// <summary>
        /// Removes the datapoint subtype from com object.
        /// </summary>
        /// <param name="dpt"> The dpt. </param>
        public void RemoveDatapointSubtypeFromComObject(DatapointSubtype dpt)
        {
            if (ComObjectInstance != null)
            {
                ComObjectInstance.DatapointTypes.RemoveDatapointSubtypes(new[] { dpt });
            }
        }

        public override void Dispose()
        {
            // The flag makes a second Dispose a no-op, so the handler is removed only once.
            if (!_disposed)
            {
                base.Dispose();
                ((RefCollection)ComObjectInstance.DatapointTypes).CollectionChanged -= DatapointTypesOnCollectionChanged;
                // Cleared only after the line above, because unsubscribing reaches the collection
                // through this reference.
                ComObjectInstance = null;
                DataPointType = null;
                _disposed = true;
            }
        }
    }
}
