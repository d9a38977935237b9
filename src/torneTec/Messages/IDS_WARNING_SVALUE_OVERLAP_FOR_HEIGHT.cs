/*
 * Defines a parameterless warning message with code 14 in the RoadGeometryGenerator module, shown
 * as a Yes/No dialog whose default button is No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_WARNING_SVALUE_OVERLAP_FOR_HEIGHT : BaseMessage
    {
        public IDS_WARNING_SVALUE_OVERLAP_FOR_HEIGHT()
            : base(Severity.Warning)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 14;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
        }
    }
}
