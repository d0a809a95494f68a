/*
 * Ninject module that binds IAppAccess and IAppList as singletons. AppList receives its init
 * parameters, which are built from this module's constructor arguments.
 */
using Ninject;
using Ninject.Modules;
using System;

namespace AppPermission
{
    public class DataModule : NinjectModule
    {
        private Uri _baseUri;
        private string _userId;
        private string _appKey;
        private readonly AppVersion[] _localAvData;

        public DataModule(Uri baseUri, string userId, string appKey)
        {
            _baseUri = baseUri;
            _userId = userId;
            _appKey = appKey;
        }

        public DataModule(Uri baseUri, string userId, string appKey, AppVersion[] localAvData)
            : this(baseUri, userId, appKey)
        {
            _localAvData = localAvData;
        }

        public override void Load()
        {
            Bind<IAppAccess>().To<AppAccess>().InSingletonScope();
            var initPara = new AppListInitParameter
            {
                appKey = _appKey,
                appVerParameter = _localAvData ?? new AppVersion[0],
                baseUrl = _baseUri,
                userId = _userId
            };
            // Singleton scope keeps one AppList, so every resolve shares its cached result.
            Bind<IAppList>().To<AppList>()
                            .InSingletonScope().WithConstructorArgument(typeof(AppListInitParameter), initPara);
        }
    }
}
