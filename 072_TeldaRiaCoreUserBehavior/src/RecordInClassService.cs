/*
 * Buffers classroom interaction records as JSON files in the signed-in user's RecordInClass folder
 * and uploads them to the server, either on a timer or on demand. Record arrays are written as
 * <interactId>.ric and interaction batches as <ticks>.aic. UploadRecordFile scans both kinds,
 * sends each to its endpoint and deletes a file only after the server accepts it, so a failed
 * upload is tried again on the next pass. For face-identify records, local image paths inside the
 * records are first uploaded to object storage and replaced with URLs, and the rewritten records
 * are saved back before the record itself is sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using TeldaRia.Core.Common;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Core.Interface;
using System.Collections.Generic;
using log4net;
using Newtonsoft.Json;
using TeldaRia.Core.Common.AOPAttributes;
using TeldaRia.Core.Common.AliyunSDK;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Rest;
using System.Threading.Tasks;

namespace TeldaRia.Core.UserBehavior
{
    /// <summary>
    /// Exported through MEF as IRecordInClass. The timer, storage device and logger are
    /// per-instance state shared by the upload and save methods.
    /// </summary>
    [Export(typeof(IRecordInClass))]
    public class RecordInClassService : IRecordInClass
    {
        /// <summary>
        /// The signed-in user's record folder; null while nobody is signed in, and UploadRecordFile
        /// then returns early because the directory check fails.
        /// </summary>
        string RecordPath => GlobalVariant.UserDir == null ? null : Path.Combine(GlobalVariant.UserDir, "RecordInClass");

        /// <summary>
        /// Created only by AutoUploadRecord. UploadRecordFile stops it while a pass runs and
        /// restarts it on exit, so ticks do not start new passes while files are being sent.
        /// </summary>
        System.Timers.Timer timer;

        NetDevice _aliDevice;

        public NetDevice AliDevice
        {
            // Falls back to GlobalVariant.NetDevice whenever the field is null, so a device that
            // is unset at construction or cleared later is picked up on next use.
            get
            {
                if (_aliDevice == null)
                {
                    _aliDevice = GlobalVariant.NetDevice;
                }
                return _aliDevice;
            }
            set { _aliDevice = value; }
        }

        ILog _log = Logger.Log;

        public RecordInClassService()
        {
            try
            {
                _log.Debug("RecordInClassService初始化");
                // A failure here is only logged, so construction still succeeds and the getter
                // retries the global device later.
                AliDevice = GlobalVariant.NetDevice;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Stops and disposes the timer when the instance is finalized, so the elapsed handler
        /// stops firing.
        /// </summary>
        ~RecordInClassService()
        {
            _log?.Debug("RecordInClassService 释放");
            timer?.Stop();
            timer?.Dispose();
            timer = null;
            _log = null;
        }

        /// <summary>
        /// 自动上传课中记录
        /// </summary>
        public void AutoUploadRecord()
        {
            // The interval is in seconds and defaults to 300. Zero or a negative value disables
            // automatic upload; 300 gives a 300000 ms repeating timer.
            var ricInterval = ConfigAppSettingsHelper.GetInstance().GetIntValue("ricInterval", 300);
            _log.Debug($"ric interval:{ricInterval}");
            if (ricInterval > 0)
            {
                timer = new System.Timers.Timer(ricInterval * 1000);
                timer.Enabled = true;
                timer.AutoReset = true;

                timer.Elapsed += (s, e) =>
                {
                    _log.Debug("定时执行课中记录提交操作");
                    UploadRecordFile();
                };

                timer.Start();
            }
        }


        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public T GetRecordFromFile<T>(string fileName)
        {
            try
            {
                using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        [LogAop]
        public void UploadRecordFile()
        {
            try
            {
                // RecordPath is null when nobody is signed in, and Directory.Exists(null) is
                // false, so the pass ends here. The finally block still runs.
                if (!Directory.Exists(RecordPath))
                    return;

                timer?.Stop();

                // Extensions are compared in lower case, so ".RIC" and ".Aic" files are picked up
                // too.
                var exts = new string[] { ".ric", ".aic" };
                var files = Directory.GetFiles(RecordPath)
                    .Where(f => exts.Contains(Path.GetExtension(f)?.ToLower()))
                    .ToList();
                foreach (var f in files)
                {
                    if (Path.GetExtension(f).ToLower() == ".ric")
                    {
                        // A .ric file normally holds an array. If it does not parse as one, it is
                        // read again as a single record and wrapped in a one-element array. If
                        // both attempts fail, that element is null and the next check skips the
                        // file.
                        var models = GetRecordFromFile<RecordInClassModel[]>(f);
                        if (models == null)
                            models = new RecordInClassModel[] { GetRecordFromFile<RecordInClassModel>(f) };
                        if (models.Length == 0 || models[0] == null)
                        {
                            _log.Error("记录文件无有效内容:" + f);
                            continue;
                        }

                        //图片识别题需要上传图片
                        if (models[0].actionType == ActionType.FaceIdentifyTest)
                        {
                            // Only the first record's action type decides whether images are
                            // uploaded. A failure keeps the file for the next pass.
                            // UploadImgByModel may already have rewritten the file with the URLs
                            // it obtained.
                            if (AliDevice == null || !UploadImgByModel(models))
                            {
                                _log.Error("记录:" + models[0].interactId + "中图片上传失败");
                                continue;
                            }
                        }

                        // The file is kept when the server rejects it or cannot be reached, so the
                        // next pass retries it.
                        if (RecordSaveToServer(models))
                            //上传完文件删除
                            File.Delete(f);
                    }
                    else if (Path.GetExtension(f).ToLower() == ".aic")
                    {
                        // An unreadable .aic file yields null, InteractionSaveToServer returns
                        // false, and the file is kept.
                        var model = GetRecordFromFile<InteractionModel>(f);
                        if (InteractionSaveToServer(model))
                            //上传完文件删除
                            File.Delete(f);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("提交课堂交互记录失败!{0}{1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions, so the timer is
                // never left stopped after a pass.
                timer?.Start();
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="model"></param>
        public void Save2File(RecordInClassModel[] model)
        {
            // Null is ignored. The file name comes from the first element's interactId, so saving
            // records that share that id overwrites the earlier .ric file. UploadImgByModel relies
            // on this to rewrite a file in place.
            if (model == null)
                return;
            try
            {
                Save2File(model, this.RecordPath);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("课堂交互记录序列化到文件失败:{0}", ex.Message);
            }
        }

        /// <summary>
        /// 保存误操作记录文件
        /// </summary>
        public void Save2File(RecordInClassModel model)
        {
            if (model == null)
                return;
            try
            {
                Save2File(new[] { model }, RecordPath);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("课堂交互记录序列化到文件失败:{0}", ex.Message);
            }
        }

        /// <summary>
        /// 保存误操作记录文件
        /// </summary>
        public void Save2File(InteractionModel model)
        {
            // Batches with no interactions are not written.
            if (model == null || model.interaction.Length == 0)
                return;
            try
            {
                // The name is the current tick count, so each call normally creates a separate
                // .aic file rather than overwriting one.
                Save2File(model, RecordPath, DateTime.Now.Ticks.ToString() + ".aic");
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("课堂交互记录序列化到文件失败:{0}", ex.Message);
            }
        }

        /// <summary>
        /// 上传文件中图片并更改文件内容
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        private bool UploadImgByModel(RecordInClassModel[] models)
        {
            string result = null;
            foreach (var model in models)
            {
                //作答内容为图片?
                if (model.topicContentType == 0 && !isHttpFile(model.topicContent))
                {
                    var fileName = model.topicContent;
                    model.topicContent = result ?? UploadImg(fileName, model.interactId);
                    // UploadImg returns the local path unchanged on failure, so content without an
                    // http prefix means the upload failed. The models, rewritten this far, are
                    // persisted before returning.
                    if (!isHttpFile(model.topicContent))
                    {
                        UploadSuccessed(models);
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(result))
                        result = model.topicContent;

                    //上传成功后删除本地文件
                    File.Delete(fileName);
                }

                // ImageLink answers hold comma-separated image paths. For example, "a.png,b.png"
                // becomes "<url-a>,b.png" after the first upload and "<url-a>,<url-b>" after the
                // second.
                if (model.topicType == TopicType.ImageLink)
                {
                    foreach (var r in model.interactionRecords)
                    {
                        if (!string.IsNullOrWhiteSpace(r.answer))
                        {
                            var files = r.answer.Split(',');
                            if (files.Length != 0)
                            {
                                // The copy keeps entries that are already URLs unchanged while
                                // local entries are replaced one by one.
                                var result2 = new string[files.Length];
                                files.CopyTo(result2, 0);
                                for (int i = 0; i < files.Length; i++ )
                                {
                                    if (!isHttpFile(files[i]))
                                    {
                                        result2[i] = UploadImg(files[i], model.interactId);
                                        // Aborting here leaves earlier answers of this record
                                        // already rewritten to URLs and their local files deleted,
                                        // so the rewritten records are persisted before returning.
                                        if (!isHttpFile(result2[i]))
                                        {
                                            UploadSuccessed(models);
                                            return false;
                                        }
                                        // The answer is rewritten after each upload, so a later
                                        // failure persists a record whose earlier entries already
                                        // point to URLs.
                                        r.answer = string.Join(",", result2);
                                        File.Delete(files[i]);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // All images are uploaded. Saving the rewritten records here means a later failed
            // server send does not upload the images again.
            UploadSuccessed(models);
            return true;
        }

        private bool isHttpFile(string fileName)
        {
            // A case-sensitive prefix test. Any string starting with "http", including "https",
            // counts as already uploaded.
            return fileName.IndexOf("http") == 0;
        }

        private void UploadSuccessed(RecordInClassModel[] model)
        {
            // Persists through the array overload, which names the file by the first record's
            // interactId.
            Save2File(model);
        }

        /// <summary>
        /// Creates the folder when needed and overwrites any existing file. Write errors are logged
        /// here and not rethrown, so callers get no exception from the write itself.
        /// </summary>
        private void Save2File<T>(T model, string directoryName, string fileName)
        {
            try
            {
                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);
                using (StreamWriter sw = new StreamWriter(Path.Combine(directoryName, fileName), false, Encoding.UTF8))
                {
                    sw.Write(JsonConvert.SerializeObject(model));
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("课堂交互记录序列化到文件失败:{0}", ex.Message);
            }

        }

        private bool RecordSaveToServer(RecordInClassModel[] model)
        {
            try
            {
                if (model == null)
                {
                    return false;
                }

                var url = Path.Combine(GlobalVariant.GroupHost, "zalbenix/saveHLTKInteraction.anys");
                var httpArgs = new Dictionary<string, string>
                {
                    {"interaction", JsonConvert.SerializeObject(model)}
                };
                // The whole record array is posted as one JSON string in the "interaction" form
                // field.
                var retStr = CommonHttpHelper.GetResponseString(CommonHttpHelper.CreatePostHttpResponse(url, httpArgs));

                // An empty or unparsable reply throws here or on the next line. The catch logs it
                // and the method returns false.
                var result = JsonConvert.DeserializeObject<ServerResult>(retStr);
                if (result.result)
                {
                    _log.Info(url + ":上传课堂记录成功 " + string.Join(",", model.Select(m => m.interactId)));
                    return true;
                }

            }
            catch (Exception ex)
            {
                _log.ErrorFormat("上传课堂记录失败!{0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// On success, returns the object's public URL with any query string removed. Otherwise it
        /// returns the original path, which callers detect by the missing http prefix.
        /// </summary>
        [TryCatch]
        private string UploadImg(string fileName, string interactID)
        {
            //修改为上传阿里云
            try
            {
                // A missing local file is returned as-is, which callers treat as a failed upload.
                if (!File.Exists(fileName))
                {
                    _log.Error(fileName + "不存在!");
                    return fileName;
                }

                var ali = new FtpBase(AliDevice.ftpUser, AliDevice.ftpPWD,
                AliDevice.httpURL, $"interact/{GlobalVariant.GetUser().id}/{interactID}/" + Path.GetFileName(fileName), fileName);
                ali.OSS_ENDPOINT = AliDevice.ftpHost;
                var result = ali.PutFile();
                // A null result from PutFile counts as failure and falls through to return the
                // local path.
                if (result != null)
                    return ali.GetUrl().Split('?')[0];
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                return fileName;
            }
            return fileName;
        }

        private void GetDevice()
        {
            // Queries the device-info endpoint only when no storage device is known. On failure
            // the device stays null and the error is logged.
            if (this.AliDevice != null) return;
            try
            {
                var client = new WebClient();
                var request = WebRequest.Create("ali_deviceinfo", "appRequest", RestSharp.Method.POST);
                var result = client.Execute<NetDevice>(request);
                AliDevice = result.Entity;
                _log.Debug("获取图片存储设备");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
        }
        /// <summary>
        /// Writes under RecordPath using the first record's interactId as the name.
        /// </summary>
        public void Save2File(RecordInClassModel[] model, string directoryName)
        {
            Save2File(model, RecordPath, model[0].interactId + ".ric");
        }

        public void Save2File(RecordInClassModel model, string directoryName)
        {
            // Uses RecordPath, and falls back to the given folder only when no user is signed in.
            Save2File(new[] { model }, RecordPath ?? directoryName, model.interactId + ".ric");
        }

        /// <summary>
        /// 上传交互行为
        /// </summary>
        /// <param name="actionId"></param>
        /// <param name="actionName"></param>
        public void UploadAction(string actionId, string actionName)
        {
            // Builds a single interaction from the current user, class and batch id. Null user
            // profile fields are sent as empty strings, and the report time is local time.
            var user = GlobalVariant.GetUser();
            InteractionModel model = new InteractionModel()
            {
                interaction = new[]
                {
                    new Interaction()
                    {
                        actionId=actionId,
                        actionName = actionName,
                        batch = GlobalVariant.InteractionID,
                        classId=GlobalVariant.CurrentClass.class_id,
                        className=GlobalVariant.CurrentClass.class_name,
                        clientType="sk",
                        clientVersion=Common.XmlHelper.XMlHelperForVType.Instance.Version,
                        gradeLevel=user.grade_level??"",
                        gradeLevelId=user.grade_level_id??"",
                        phase=user.phase??"",
                        phaseId=user.phase_id??"",
                        reportTime=DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        subject=user.subject??"",
                        subjectId=user.subject_id??"",
                        orgId = user.org_id??"",
                        userId=user.id,
                        userName=user.name
                    }
                }
            };

            // The send runs on the thread pool, so UploadAction returns before the server answers.
            var t = new Task<bool>(() => { return InteractionSaveToServer(model); });
            t.Start();
            // A false result (rejected or unreachable) saves the batch as an .aic file for a later
            // UploadRecordFile pass.
            t.ContinueWith(success =>
            {
                if (!success.Result)
                    Save2File(model);
            });
            // Covers a faulted or cancelled send. In that case the continuation above throws on
            // Result inside its own task, so this one writes the file instead.
            t.ContinueWith(success => Save2File(model), TaskContinuationOptions.NotOnRanToCompletion);

            _log.Debug("UploadAction");
        }

        private bool InteractionSaveToServer(InteractionModel model)
        {
            if (model == null)
                return false;

            var result = false;
            try
            {
                var client = new WebClient();
                var request = WebRequest.Create("addBehaviorRecord", "appRequest", RestSharp.Method.POST);
                request.AddWebParam("interaction", JsonConvert.SerializeObject(model.interaction));
                var response = client.Execute<ResultMsg>(request);
                // Success requires both a completed transport and the exact response code string
                // "110". Anything else leaves the result false.
                if (response.AccessSccuessed && response.Entity.Code == "110")
                {
                    _log.Debug("上传操作记录成功!" + model.interaction[0].batch);
                    result = true;
                }
            }
            catch (Exception ex)
            {

                _log.ErrorFormat("上传操作记录失败!{0}", ex.Message);
                return false;
            }
            return result;
        }
    }

    /// <summary>
    /// Shape of the JSON reply from the record endpoint. Only the result flag is checked.
    /// </summary>
    public class ServerResult
    {
        public bool result { get; set; }

        public string info { get; set; }
    }

    /// <summary>
    /// Shape of the behavior endpoint's reply. The code is compared as a string.
    /// </summary>
    public class ResultMsg
    {
        public string Msg { get; set; }
        public string Code { get; set; }
    }


}
