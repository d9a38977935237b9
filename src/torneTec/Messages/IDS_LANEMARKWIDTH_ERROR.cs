/*
 * Defines a parameterless message of error severity with code 12, shown in an OK dialog of the
 * warning kind for RoadGeometryGenerator.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_LANEMARKWIDTH_ERROR : BaseMessage
    {
        public IDS_LANEMARKWIDTH_ERROR()
            : base(Severity.Error)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 12;
            DialogFormat = DialogFormat.Ok_Dialog_Warning;
        }
    }
}
