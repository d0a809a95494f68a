/*
 * Declares a contract for gathering behavior records under user, app and version context, then
 * saving them locally and uploading them to a server.
 */
namespace BasicBehaviorRecord.Interface
{
    public interface IBasicBehavior
    {
        string RelySoft { get; set; }

        string RelySoftVersion { get; set; }

        string UserId { get; set; }

        string AppId { get; set; }

        string CurrentVersion { get; set; }
        string UserActionPath { get; set; }

        void AddRecord(Model.RecordInfo record);
        void  Save2Local();

        void Upload2Server();
    }
}
