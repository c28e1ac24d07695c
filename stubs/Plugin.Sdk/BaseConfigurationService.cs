// Stand-in for the maker's SDK (assembly Plugin.Sdk.V8.Wpf): the configuration service the plug-in derives from.
// The configuration is an XML file in the POS integration's config folder.
using System;
using System.IO;
using System.Reactive.Subjects;
using System.Xml.Serialization;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Services
{
    public abstract class BaseConfigurationService<T> where T : class
    {
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;
        private readonly Subject<T> _changed = new Subject<T>();
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract T GetDefaultConfig();

        protected abstract string BaseConfigFileName { get; }

        protected abstract string ConfigFileName { get; }

        public IObservable<T> Changed => _changed;

        private string PathOf(string fileName) => Path.Combine(_integrationService.ConfigDirectory, fileName);

        public T Get() => _appCache.GetOrAdd(ConfigFileName, () =>
        {
            if (!File.Exists(PathOf(ConfigFileName)))
            {
                if (File.Exists(PathOf(BaseConfigFileName)))
                    File.Copy(PathOf(BaseConfigFileName), PathOf(ConfigFileName));
                else
                    Write(GetDefaultConfig());
            }

            using (var stream = File.OpenRead(PathOf(ConfigFileName)))
                return (T)_serializer.Deserialize(stream);
        });

        public void Save(T config)
        {
            Write(config);
            _appCache.Add(ConfigFileName, config);
            _changed.OnNext(config);
        }

        private void Write(T config)
        {
            Directory.CreateDirectory(_integrationService.ConfigDirectory);
            using (var stream = File.Create(PathOf(ConfigFileName)))
                _serializer.Serialize(stream, config);
            _logger?.Information("Configuration {File} written", ConfigFileName);
        }
    }
}
