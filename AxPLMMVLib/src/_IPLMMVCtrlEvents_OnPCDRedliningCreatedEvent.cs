/*
 * Holds the values of the OnPCDRedliningCreated callback: the original file, the document and
 * application ids, and a second file name in bstrRMLFile. The constructor stores each value as
 * given.
 */
namespace AxPLMMVLib
{
    public class _IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent
    {
        public string bstrOrigFile;

        public int lDocID;

        public int lApplID;

        public string bstrRMLFile;

        public _IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent(string bstrOrigFile, int lDocID, int lApplID, string bstrRMLFile)
        {
            this.bstrOrigFile = bstrOrigFile;
            this.lDocID = lDocID;
            this.lApplID = lApplID;
            this.bstrRMLFile = bstrRMLFile;
        }
    }
}
