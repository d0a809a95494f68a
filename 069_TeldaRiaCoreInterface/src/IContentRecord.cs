/*
 * Stores ContentRecord rows and lists those that belong to one TeachID.
 */
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Interface
{
    public interface IContentRecord
    {
        bool InsertRecord(ContentRecord model);

        List<ContentRecord> GetRecordListByTeachID(int teachID);
    }
}
