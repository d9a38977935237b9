/*
 * Defines an error message that carries the exception text as its single parameter, with code 3
 * and a Yes/No dialog whose default button is No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_ERROR_COLLADAFILE_GENERATION : BaseMessage
    {
        public IDS_ERROR_COLLADAFILE_GENERATION(string exception)
            : base(Severity.Error)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 3;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
            AddParameter(exception);
        }
    }
}
