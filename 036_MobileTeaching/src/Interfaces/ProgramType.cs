/*
 * Kinds of program a focus scanner can report; MobileTeaching seizes slide control only on Ppt.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileTeaching.Interfaces
{
    public enum ProgramType
    {
        None,
        Bkds,
        Ppt,
        WhiteBoard,
       
    }
}
