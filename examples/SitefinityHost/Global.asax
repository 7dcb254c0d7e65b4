<%@ Application Language="C#" %>
<%@ Import Namespace="GatherContentConnector.Configuration" %>
<%@ Import Namespace="Telerik.Sitefinity.Abstractions" %>
<%@ Import Namespace="Telerik.Sitefinity.Configuration" %>
<%@ Import Namespace="Telerik.Sitefinity.Modules.Blogs" %>
<%@ Import Namespace="Telerik.Sitefinity.Modules.Events" %>
<%@ Import Namespace="Telerik.Sitefinity.Modules.Lists" %>
<%@ Import Namespace="Telerik.Sitefinity.DynamicModules.Builder" %>
<%@ Import Namespace="Telerik.Sitefinity.DynamicModules.Builder.Model" %>
<script runat="server">
    // The host's start: Sitefinity's bootstrapper (the module's PreApplicationStart hooks into it),
    // the settings an administrator would make, and the content an editor would have made.
    void Application_Start(object sender, EventArgs e)
    {
        Bootstrapper.Bootstrap();

        var configManager = ConfigManager.GetManager();
        var config = configManager.GetSection<GatherContentConfig>();
        config.GatherContentUrl = Environment.GetEnvironmentVariable("GATHERCONTENT_URL") ?? config.GatherContentUrl;
        config.DateTimeFormat = "yyyy-MM-dd HH:mm";
        configManager.SaveSection(config);

        var blogs = BlogsManager.GetManager();
        blogs.CreateBlog().Title = "Company blog";
        blogs.SaveChanges();

        var events = EventsManager.GetManager();
        events.CreateCalendar().Title = "Company events";
        events.SaveChanges();

        var lists = ListsManager.GetManager();
        lists.CreateList().Title = "FAQ";
        lists.SaveChanges();

        var moduleBuilder = ModuleBuilderManager.GetManager();
        var products = moduleBuilder.CreateDynamicModule("Products");
        var product = moduleBuilder.CreateDynamicModuleType(products, "Telerik.Sitefinity.DynamicTypes.Model.Products", "Product");
        moduleBuilder.CreateDynamicModuleField(product, "Price", FieldType.Currency).DecimalPlacesCount = 2;
        moduleBuilder.CreateDynamicModuleField(product, "LaunchDate", FieldType.DateTime);
        moduleBuilder.CreateDynamicModuleField(product, "Colour", FieldType.Choices).Choices =
            "<choices><choice value=\"Red\" text=\"Red\"/><choice value=\"Blue\" text=\"Blue\"/><choice value=\"Green\" text=\"Green\"/></choices>";
        moduleBuilder.CreateDynamicModuleField(product, "Sizes", FieldType.MultipleChoice).Choices =
            "<choices><choice value=\"S\" text=\"S\"/><choice value=\"M\" text=\"M\"/><choice value=\"L\" text=\"L\"/></choices>";
        moduleBuilder.CreateDynamicModuleField(product, "InStock", FieldType.YesNo);
        var photo = moduleBuilder.CreateDynamicModuleField(product, "Photo", FieldType.RelatedMedia);
        photo.RelatedType = "Telerik.Sitefinity.Libraries.Model.Image";
        photo.RelatedProviders = "sf-site-default-provider";
        moduleBuilder.SaveChanges();
    }
</script>
