/*
 * Checks what starting the host does for the connector module: its config section, virtual path,
 * landing page and status route. It also checks that Upgrade adds the 1.3 settings only when the
 * old version is below 1.3. The upgrade part removes YesNo first, so that any change comes from
 * Upgrade alone.
 */
using System;
using System.Linq;
using GatherContentConnector.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Abstractions.VirtualPath.Configuration;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Services;
using Xunit;

namespace GatherContentConnector.Tests
{
    [Collection("Host")]
    public class StartTests
    {
        private readonly HostFixture host;

        public StartTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void HostStartInstallsTheModule()
        {
            var module = SystemManager.GetModule(GatherContentModule.ModuleName);
            Assert.NotNull(module);

            var config = Config.Get<GatherContentConfig>();
            // Eight importer mappings are expected after the install.
            Assert.Equal(8, config.ImporterMappings.Values.Count());
            Assert.True(config.PropertyTransformerMappings.ContainsKey("RelatedMedia"));
            Assert.True(Config.Get<VirtualPathSettingsConfig>().VirtualPaths.ContainsKey("~/GatherContent/*"));
            Assert.NotNull(PageManager.GetManager().GetPageNode(((GatherContentModule)module).LandingPageId));
            Assert.Equal(200, this.host.Call("GET", "/gathercontent/status").Status);

            // An upgrade from before 1.3 adds what 1.3 brought; one from 1.3 on leaves the settings as they are.
            var manager = ConfigManager.GetManager();
            var section = manager.GetSection<GatherContentConfig>();
            // Removing YesNo and saving gives Upgrade something to add back.
            section.PropertyTransformerMappings.Remove("YesNo");
            manager.SaveSection(section);
            // An upgrade from 1.3 leaves the section as it is, so YesNo stays missing.
            module.Upgrade(new SiteInitializer(), new Version(1, 3, 0, 0));
            Assert.False(Config.Get<GatherContentConfig>().PropertyTransformerMappings.ContainsKey("YesNo"));
            // An upgrade from 1.2 adds YesNo back.
            module.Upgrade(new SiteInitializer(), new Version(1, 2, 0, 0));
            Assert.True(Config.Get<GatherContentConfig>().PropertyTransformerMappings.ContainsKey("YesNo"));
        }
    }
}
