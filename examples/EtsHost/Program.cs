// Does ETS's part for the add-in, on the ETS SDK stand-in of stubs/: a project with one KNX-DALI-2 gateway,
// DcaAppMain initialised with it, and the DCA's UI shown in a window. WPF: runs on Windows only.
using System;
using System.Windows;
using System.Xml;
using DaliGatewayConfiguration;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;

namespace EtsHost
{
    public static class Program
    {
        private class InitializationContext : IInitializationContext
        {
            public XmlDocument Configuration { get; } = new XmlDocument();

            public XmlDocument UserConfiguration { get; } = new XmlDocument();

            public Project Project { get; set; }
        }

        [STAThread]
        public static void Main()
        {
            var app = new Application();
            var project = new Project();
            new Device(project) { Name = "KNX-DALI-2 Gateway" };

            var dca = new DcaAppMain();
            dca.Initialize(new InitializationContext { Project = project });
            app.Run(new Window
            {
                Title = "KNX-DALI-2 Gateway Configuration",
                Width = 1100,
                Height = 750,
                Content = dca.GetDcaUi(project.Devices),
            });
        }
    }
}
