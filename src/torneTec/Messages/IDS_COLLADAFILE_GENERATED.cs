/*
 * Defines an info message that takes a file name as its one parameter, with message code 2 and a
 * Yes/No dialog whose default button is No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_COLLADAFILE_GENERATED : BaseMessage
    {
        public IDS_COLLADAFILE_GENERATED(string filename)
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 2;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
            AddParameter(filename);
        }
    }
}
