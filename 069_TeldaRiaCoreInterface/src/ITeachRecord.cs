/*
 * Persistence contract for TeachRecord rows: Insert returns an int, EndRecord, Delete and
 * GetModelByID act on one record, and GetModelList takes a TeachRecord argument.
 */
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Interface
{
    public interface ITeachRecord
    {
        #region TeachRecord
        int Insert(TeachRecord model);

        bool EndRecord(TeachRecord model);

        bool Delete(TeachRecord model);

        TeachRecord GetModelByID(int teachID);

        List<TeachRecord> GetModelList(TeachRecord model);

        TeachRecord GetLastClass();
        #endregion
    }
}
