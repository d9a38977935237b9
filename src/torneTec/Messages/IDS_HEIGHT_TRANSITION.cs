/*
 * Defines a parameterless info message with code 10 in the RoadGeometryGenerator module, shown as
 * a Yes/No dialog that defaults to No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_HEIGHT_TRANSITION : BaseMessage
    {
        public IDS_HEIGHT_TRANSITION()
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 10;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
        }
    }
}
