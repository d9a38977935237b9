/*
 * Defines a parameterless message of info severity with code 11 for the RoadGeometryGenerator
 * module, shown in an OK dialog of the warning kind.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_FIRSTLANESECTIONTRANSITIONLENGTH_ISSUE : BaseMessage
    {
        public IDS_FIRSTLANESECTIONTRANSITIONLENGTH_ISSUE()
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 11;
            DialogFormat = DialogFormat.Ok_Dialog_Warning;
        }
    }
}
