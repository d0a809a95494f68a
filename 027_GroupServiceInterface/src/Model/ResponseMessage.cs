/*
 * Base reply shape, a numeric code with a text message, which DownloadResponseMessage extends.
 */
namespace GroupService.Interface.Model
{
    public class ResponseMessage
    {
        public int code;
        public string msg;
    }
}
