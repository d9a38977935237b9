/*
 * Defines a parameterless message of warning severity with code 13 in the RoadGeometryGenerator
 * module, shown as a Yes/No dialog that defaults to No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_WARNING_HEIGHTTRANSITION_OVERLAP : BaseMessage
    {
        public IDS_WARNING_HEIGHTTRANSITION_OVERLAP()
            : base(Severity.Warning)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 13;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
        }
    }
}
