/*
 * Turns the JSON body of a RestSharp response into a typed WebProtocol envelope, with a header
 * part and a body part whose content is of type T. Both methods deserialize with Json.NET under
 * the same settings: every deserialization error is marked handled, so a member that cannot be
 * read keeps its default instead of aborting the parse. Both settings also register
 * BooleanConverter for long members. WebResponse calls GetProtocol right after copying the raw
 * response. TestValue runs the same pipeline on a fixed JSON string embedded in the code.
 */
using Valtetro.RestLib;
using Newtonsoft.Json;
using RestSharp;

namespace DorlaTo.Platform.Core.App
{
    public static class IRestResponseExtenstion
    {
        /// <summary>
        /// Reads response.Content as the whole envelope, for example a body with headers and
        /// body.content, and returns whatever part of it could be bound to WebProtocol&lt;T&gt;.
        /// </summary>
        public static WebProtocol<T> GetProtocol<T>(this IRestResponse response)
        {
            // A fresh settings object is built on each call, so nothing is shared between calls.
            return JsonConvert.DeserializeObject<WebProtocol<T>>(response.Content, new JsonSerializerSettings
            {
                Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e)
                {
                    // Swallows the error for the member being read and lets the parse carry on, so
                    // a type mismatch inside body.content yields a partly filled envelope rather
                    // than an exception.
                    e.ErrorContext.Handled = true;
                },
                Converters = { new BooleanConverter()}
            }); ;
        }

        /// <summary>
        /// 测试专用方法
        /// </summary>
        private static WebProtocol<T> TestValue<T>(this IRestResponse response)
        {
            // Ignores the response it is called on and always parses the literal string that
            // follows, with the same error and converter settings as GetProtocol.
            return JsonConvert.DeserializeObject<WebProtocol<T>>("{'body':{'content':{'ontimeMem':[{'classAdmin':0,'classId':'1defa9143d7f4d138028a43c73ba06ec','className':'一中（2）班','userId':4965,'userName':'学生甲','userType':26,'userTypeName':'学生'}],'unfinishedMem':[{'classAdmin':0,'classId':'1defa9143d7f4d138028a43c73ba06ec','className':'一中（2）班','userId':4965,'userName':'学生甲','userType':26,'userTypeName':'学生'}],'homeWorkSta':{'aCount':0,'bCount':0,'cCount':0,'classCorrectRate':0,'classId':'1defa9143d7f4d138028a43c73ba06ec','className':'一中（2）班','completeRate':0,'dCount':0,'deadLine':'2013-04-08 11:45:55','homeworkId':'0f0be47a44be4074b722c23263328ac1','needMarkNumber':1,'ontimeNumber':1,'ownerId':9,'publishTime':'2013-04-07 11:46:01','sState':1,'subject':'语文','subjectId':100,'timeoutNumber':0,'title':'2013年04月07日语文作业','totalNumber':1,'unfinishedNumber':0},'classList':[{'availableCapacity':0,'capacity':0,'classId':'1defa9143d7f4d138028a43c73ba06ec','classMembers':0,'classMemo':'','className':'一中（2）班','classNum':100169,'classOrg':0,'classOrgName':'','createTime':null,'sCreator':'','sCreatorId':0,'sState':0},{'availableCapacity':0,'capacity':0,'classId':'1f05dd4863f3454e817149a9114341dc','classMembers':0,'classMemo':'','className':'二中（2）班','classNum':100170,'classOrg':0,'classOrgName':'','createTime':null,'sCreator':'','sCreatorId':0,'sState':0}],'timeoutMem':[{'classAdmin':0,'classId':'1defa9143d7f4d138028a43c73ba06ec','className':'一中（2）班','userId':4965,'userName':'学生甲','userType':26,'userTypeName':'学生'}],'homeWork':{'createTime':'2013-04-07 11:46:01','deadLine':'2013-04-08 11:45:55','homeworkId':'0f0be47a44be4074b722c23263328ac1','memo':'5','owner':'教师乙','ownerId':9,'publishTime':'2013-04-07 11:46:01','sState':1,'subject':'语文','subjectId':100,'targetClassIds':'1defa9143d7f4d138028a43c73ba06ec;1f05dd4863f3454e817149a9114341dc','targetClasses':'一中（2）班;二中（2）班','title':'2013年04月07日语文作业'},'homeWorkComplete':{'classId':'1defa9143d7f4d138028a43c73ba06ec','className':'','comment':'','completeId':'0c2e7337db8147e5969d66c10501f455','completeStatus':1,'completeTime':'2013-04-07 11:48:37','content':'','correctCount':0,'correctRate':90,'deadLine':'2013-04-08 11:45:55','distibuteId':'','errorCount':0,'homeworkId':'0f0be47a44be4074b722c23263328ac1','markStatus':'0','memo':'6666666','objectiveErrorCount':0,'publishTime':'2013-04-07 11:46:01','rank':0,'starLevel':0,'student':'学生甲','studentId':4965,'subject':'语文','subjectId':100,'subjectiveErrorCount':0,'teacher':'教师乙','teacherId':9,'title':'语文作业','usedTimes':0},'homeWorkTopicSta':[],'attList':[]}},'headers':{'ID':'','action':'post','bodyType':'string','date':'2013-04-15','encryptType':'','paramters':{'homeworkId':'0f0be47a44be4074b722c23263328ac1','viewSize':'big','classId':'1defa9143d7f4d138028a43c73ba06ec','client_agent':'window','userTypeCookie':'student','completeStatus':2,'completeId':'0c2e7337db8147e5969d66c10501f455'},'status':'1'}}", new JsonSerializerSettings
            {
                Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e)
                {
                    // Swallows member errors here too, so a change to the literal that no longer
                    // fits T still returns an object instead of throwing.
                    e.ErrorContext.Handled = true;
                },
                Converters = { new BooleanConverter()}
            });
        }

    }
}
