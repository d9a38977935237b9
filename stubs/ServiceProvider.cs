// Stand-in for the host program's service provider, which the plug-in asks for the attribute
// manager and the 3D library manager by their interface GUIDs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.AttributeManagement;
using torneTec.MotionDesk.Automation;

namespace torneTec.Common.ServiceProvider
{
    [Guid("9AA61A2F-888C-4A19-B65C-AF6F4C0C5DE4")]
    public class ServiceProvider
    {
        /// <summary>
        /// The services handed out, by interface GUID; shared by every provider, as the host's are.
        /// </summary>
        public static readonly Dictionary<Guid, object> Services = new Dictionary<Guid, object>
        {
            { typeof(IAttributeManager).GUID, new AttributeManager() },
            { typeof(IMoLibraryManager).GUID, new MoLibraryManager() }
        };

        public object GetService(Guid serviceGuid)
        {
            object service;
            return Services.TryGetValue(serviceGuid, out service) ? service : null;
        }
    }
}
