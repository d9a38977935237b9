/*
 * Defines a parameterless info message with code 1 for RoadGeometryGenerator, shown as a Yes/No
 * dialog with No as the default button.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_PLUGIN_INITIALIZED : BaseMessage
    {
        public IDS_PLUGIN_INITIALIZED()
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 1;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
        }
    }
}
