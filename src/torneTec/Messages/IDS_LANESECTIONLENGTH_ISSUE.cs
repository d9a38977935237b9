/*
 * Defines a parameterless message of info severity with code 7, shown in an OK dialog of the
 * warning kind for RoadGeometryGenerator.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_LANESECTIONLENGTH_ISSUE : BaseMessage
    {
        public IDS_LANESECTIONLENGTH_ISSUE()
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 7;
            DialogFormat = DialogFormat.Ok_Dialog_Warning;
        }
    }
}
