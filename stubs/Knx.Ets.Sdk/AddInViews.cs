// Stand-in for the ETS SDK: the add-in interfaces that ETS uses to load and start a DCA.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Sdk.AddIns.AddInViews
{
    /// <summary>What ETS calls on a device configuration add-in (DCA).</summary>
    public interface IDeviceConfigurationAddIn : IDisposable
    {
        void Initialize(IInitializationContext initializationContext);

        FrameworkElement GetDcaUi(IEnumerable<Device> devices);
    }

    /// <summary>The project and device events that ETS hands to a DCA.</summary>
    public interface IDeviceConfigurationLifeCycleEvent
    {
        void OnProjectOpened(Project.Project openedProject);

        void OnProjectClosing(Project.Project closingProject, bool changesSinceProjectOpened);

        void OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons reason, IEnumerable<Device> affectedDevices);
    }

    /// <summary>What ETS hands to <see cref="IDeviceConfigurationAddIn.Initialize"/>.</summary>
    public interface IInitializationContext
    {
        XmlDocument Configuration { get; }

        XmlDocument UserConfiguration { get; }

        Project.Project Project { get; }
    }

    public enum DcaLifeCycleEventReasons
    {
        ConfigureDevice,
        DownloadDevice,
    }
}
