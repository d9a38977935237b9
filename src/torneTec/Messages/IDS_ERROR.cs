/*
 * Defines an error message that carries the given error text as its parameter and is shown in an
 * OK dialog, under message code 5.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_ERROR : BaseMessage
    {
        public IDS_ERROR(string error)
            : base(Severity.Error)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 5;
            DialogFormat = DialogFormat.Ok_Dialog;
            AddParameter(error);
        }
    }
}
