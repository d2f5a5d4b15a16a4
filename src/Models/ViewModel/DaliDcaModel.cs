/*
 * Wraps each project device in a DeviceWrapper for the view, and reads and writes one text note
 * stored as UTF-8 bytes in the project's add-in data under DcaAppMain.ProjectNotesId. The note is
 * never edited in place. The setter and the Clear command both delete the existing entry, and the
 * setter then adds a new one. Each raises ProjectNotes so bound views reread the note. Dispose
 * passes disposal on to every wrapper before calling the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class DaliDcaModel : ViewModelBase
    {
        private readonly Func<string> _getTitle;
        private readonly IEnumerable<DeviceWrapper> _devices;
        private readonly Project _project;

        private ICommand _clear;

        /// <summary>
        /// Initializes a new instance of the <see cref="DaliDcaModel"/> class.
        /// </summary>
        /// <param name="devices"> The devices. </param>
        /// <param name="getTitle"> The get title. </param>
        /// <param name="project"> The project. </param>
        public DaliDcaModel(IEnumerable<Device> devices, Func<string> getTitle, Project project)
        {
            _getTitle = getTitle;
            _project = project;
            // ToList builds the wrappers once, so the default view and Devices share the same
            // instances, and Dispose reaches the ones that were shown.
            _devices = (from d in devices select new DeviceWrapper(d)).ToList();

            var view = CollectionViewSource.GetDefaultView(_devices);
            // Makes the first device current in the shared default view, so bound views start with
            // a selection; an empty list leaves none.
            view.MoveCurrentToFirst();
        }

        public string Title => _getTitle();

        public ICommand Clear
        {
            get
            {
                return _clear ?? (_clear = new RelayCommand(o =>
                {
                    try
                    {
                        // Any exception from the lookup or delete is swallowed, and the finally
                        // still raises the change so the view rereads the note.
                        var noteData = _project.AddinData[DcaAppMain.ProjectNotesId];
                        _project.AddinData.Delete(noteData);
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                    finally
                    {
                        OnPropertyChanged(nameof(ProjectNotes));
                    }
                }));
            }
        }

        public string ProjectNotes
        {
            get
            {
                try
                {
                    // An entry with null data reads as an empty string, while any exception during
                    // lookup returns null instead.
                    var data = _project.AddinData[DcaAppMain.ProjectNotesId].Data;
                    return data != null ? Encoding.UTF8.GetString(data) : string.Empty;

                }
                catch (Exception)
                {
                    // Ignore
                    return null;
                }
            }

            set
            {
                // Compares with the text currently stored, so assigning the same text writes
                // nothing and raises no change.
                if (!string.Equals(ProjectNotes, value))
                {
                    try
                    {
                        var noteData = _project.AddinData[DcaAppMain.ProjectNotesId];
                        _project.AddinData.Delete(noteData);
                    }
                    finally
                    {
                        // Runs in finally, so the new bytes are added only after the removal
                        // attempt has run.
                        _project.AddinData.Add(DcaAppMain.ProjectNotesId, Encoding.UTF8.GetBytes(value));
                        OnPropertyChanged(nameof(ProjectNotes));
                    }
                }
            }
        }

        public IEnumerable<DeviceWrapper> Devices => _devices;

        public override void Dispose()
        {
            foreach (var device in _devices)
            {
                device.Dispose();
            }

            base.Dispose();
        }
    }
}
