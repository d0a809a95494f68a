/*
 * Exposes the behavior-recording API through MEF as IBasicBehavior and keeps no state of its own:
 * every property and method reads or writes the static members of CommonFileDefine, so all
 * instances share one user, one app, one set of versions and one record list. Callers set the
 * identifying properties and add records with AddRecord. They then call Save2Local to write the
 * pending records to an XML file and Upload2Server to send saved files over FTP. AppId must be set
 * before Save2Local, which throws when it is empty.
 */
namespace BasicBehaviorRecord
{
    using System;
    using System.ComponentModel.Composition;
    using BasicBehaviorRecord.Interface;
    using BasicBehaviorRecord.Interface.Model;

    [Export(typeof(IBasicBehavior))]
    public class BasicBehavior : IBasicBehavior
    {
        #region CommonFileDefine
        public string UserId
        {
            get
            {
                return CommonFileDefine.UserId;
            }

            set
            {
                // Each setter in this class rejects null and empty strings with an
                // ArgumentNullException named after the property, so a shared value can only be
                // replaced by non-empty text; getters can still return null for values never set.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("UserId");
                }

                CommonFileDefine.UserId = value;
            }
        }

        public string AppId
        {
            get
            {
                return CommonFileDefine.AppId;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("AppId");
                }

                CommonFileDefine.AppId = value;
            }
        }

        #endregion

        #region CommonFileDefine

        public string UserActionPath
        {
            get
            {
                return CommonFileDefine.UserActionPath;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("UserActionPath");
                }

                CommonFileDefine.UserActionPath = value;
            }
        }
  

        public string RelySoft
        {
            get
            {
                return CommonFileDefine.rely_soft;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("RelySoft");
                }

                CommonFileDefine.rely_soft = value;
            }
        }

        public string RelySoftVersion
        {
            get
            {
                return CommonFileDefine.rely_soft_version;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("RelySoftVersion");
                }

                CommonFileDefine.rely_soft_version = value;
            }
        }

        public string CurrentVersion
        {
            get
            {
                return CommonFileDefine.CurrentVersion;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("CurrentVersion");
                }

                CommonFileDefine.CurrentVersion = value;
            }
        }

        #endregion
        /// <summary>
        /// Appends to the shared list without checks; the record stays in memory until Save2Local
        /// writes it out and clears the list.
        /// </summary>
        public void AddRecord(RecordInfo record)
        {
            CommonFileDefine.UserActionList.Add(record);
        }

        public void Upload2Server()
        {
            UserActionService.UploadLocalFile();
        }

        public void Save2Local()
        {
            UserActionService.SaveLocalFile();
        }

        /// <summary>
        /// Each construction resets the shared start time that Save2Local writes as
        /// StartRecordTime.
        /// </summary>
        public BasicBehavior()
        {
            CommonFileDefine.StartRecordTime = DateTime.Now;
        }
    }
}
