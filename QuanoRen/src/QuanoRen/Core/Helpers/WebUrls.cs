/*
 * Gathers the app's outbound web addresses in one class so callers read them by name. Most entries
 * are const strings for short redirect links, help-center pages or store listings; the dashboard
 * entries are static properties built from ServerIOCore.Domain when read. Nothing here opens,
 * checks or encodes an address, so each value must already be complete and correctly encoded.
 * Several entries share query tags or repeat the same address, so an edit should be checked
 * against its neighbours.
 */
namespace QuanoRen.Core.Helpers
{
/// <summary>
/// Fixed web addresses used across the app. Many carry utm parameters that tag visits by source,
/// campaign and medium.
/// </summary>
public class WebUrls
{
    /// <summary>
    /// These are const, so their values are compiled into every caller; changing one needs a
    /// rebuild of the code that reads it.
    /// </summary>
    public const string MODEL_IMPORT_GUIDELINES = "https://link.vendor.example/e/import-guidelines";

    /// <summary>
    /// Unlike the other import guides, this is a full tutorials page on a second host, not a short
    /// redirect link.
    /// </summary>
    public const string SOUND_IMPORT_GUIDELINES = "https://www.vendorsite.example/tutorials/adding-audio";

    public const string VIDEO_IMPORT_GUIDELINES = "https://link.vendor.example/e/video-import-guidelines";

    public const string IMAGE_IMPORT_GUIDELINES = "https://link.vendor.example/e/image-import-guidelines";

    public const string OBJECT_CAPTURE_GUIDELINES = "https://link.vendor.example/e/object-scan-guidelines";

    public const string MODEL_LIBRARY_GUIDELINES = "https://link.vendor.example/e/model-library-help";

    /// <summary>
    /// This short link and the next entry both have proxy in their paths; the next is a direct
    /// help-center page with no tags.
    /// </summary>
    public const string PROXY_GUIDELINES = "https://link.vendor.example/e/proxy-guidelines";

    public const string HELP_CENTER_ACCESS_THROUGH_PROXY = "https://www.vendor.example/help-center/access-through-a-proxy-or-firewall";

    /// <summary>
    /// Store listing addressed by app identifier in the path, on the older store host like
    /// VIEWER_APPSTORE_PAGE.
    /// </summary>
    public const string WORKSHOP_APPSTORE_PAGE = "https://itunes.apple.com/app/jig-workshop/id1225065243";
    
    /// <summary>
    /// Carries the same app identifier as VIEWER_APPSTORE_PAGE but uses the newer store host and a
    /// region segment in the path.
    /// </summary>
    public const string QUANOREN_APPSTORE_PAGE = "https://apps.apple.com/us/app/quanoren/id1111193492";

    /// <summary>
    /// The query string follows the host directly; the navigation entries all use source
    /// internal-quanoren-app, campaign navigation and medium app.
    /// </summary>
    public const string FORUMS_ROOT_URL = "https://community.vendor.example?utm_source=internal-quanoren-app&utm_campaign=navigation&utm_medium=app";

    /// <summary>
    /// Same tags as FORUMS_ROOT_URL, on the categories page of the same host.
    /// </summary>
    public const string FORUMS_CATEGORIES_URL = "https://community.vendor.example/categories?utm_source=internal-quanoren-app&utm_campaign=navigation&utm_medium=app";

    /// <summary>
    /// A fixed short link, not a property, so it ignores ServerIOCore.Domain unlike the dashboard
    /// entries below.
    /// </summary>
    public const string DASHBOARD_BUY_URL = "https://link.vendor.example/e/jig-pro-buy";
    
    /// <summary>
    /// Dashboard addresses are properties built from ServerIOCore.Domain on each read, so they
    /// follow whichever domain is set at that moment.
    /// </summary>
    public static string DASHBOARD_URL => $"https://dashboard.{ServerIOCore.Domain}" + "/overview?utm_source=internal-quanoren-app&utm_campaign=navigation&utm_medium=app";

    /// <summary>
    /// Same host pattern and navigation tags as DASHBOARD_URL; only the path differs.
    /// </summary>
    public static string DASHBOARD_USERS_URL => $"https://dashboard.{ServerIOCore.Domain}" + "/tenant-users?utm_source=internal-quanoren-app&utm_campaign=navigation&utm_medium=app";

    /// <summary>
    /// Built like the other dashboard properties but with no tracking tags.
    /// </summary>
    public static string DASHBOARD_PRICING_PAGE => $"https://dashboard.{ServerIOCore.Domain}" + "/pricing";

    /// <summary>
    /// This property has a fixed value; unlike the other dashboard entries it does not use
    /// ServerIOCore.Domain.
    /// </summary>
    public static string DASHBOARD_CUSTOM_BRANDING => "https://link.vendor.example/e/in-app-open-custom-branding";

    /// <summary>
    /// Like DASHBOARD_PRICING_PAGE it has no tags; each read builds a new string.
    /// </summary>
    public static string DASHBOARD_LIBRARY => $"https://dashboard.{ServerIOCore.Domain}" + "/library";

    /// <summary>
    /// Change together with QUANOREN_APPSTORE_PAGE, since both carry the same app identifier.
    /// </summary>
    public const string VIEWER_APPSTORE_PAGE = "https://itunes.apple.com/app/quanoren/id1111193492";

    /// <summary>
    /// Site root with the navigation tags; as in FORUMS_ROOT_URL the query follows the host with no
    /// slash.
    /// </summary>
    public const string QUANOREN_WEBSITE = "https://www.vendor.example?utm_source=internal-quanoren-app&utm_campaign=navigation&utm_medium=app";
    
    public const string BOOK_A_DEMO = "https://link.vendor.example/e/book-a-demo";

    public const string CONTACT_US = "https://link.vendor.example/e/contact-us";

    /// <summary>
    /// BOOK_A_DEMO_PRICING repeats this address in full rather than building on it, so a change
    /// here does not reach that entry.
    /// </summary>
    public const string PRICING = "https://www.vendorsite.example/pricing";

    /// <summary>
    /// The part after # stays in the browser to jump within the pricing page and is not sent to the
    /// server.
    /// </summary>
    public const string BOOK_A_DEMO_PRICING = "https://www.vendorsite.example/pricing#book-a-demo";

    public const string JIG_PRO_WEBSITE_URL = "https://link.vendor.example/e/request-access-to-pro";

    public const string QUANOREN_DESKTOP_DOWNLOAD_URL = "https://link.vendor.example/e/download-quanoren-desktop";

    public const string IAP_PRO_FEATURES_URL = "https://link.vendor.example/e/iap-pro-features";

    public const string ENTERPRISE_SUBSCRIPTION_URL = "https://link.vendor.example/e/enterprise-subscription";

    /// <summary>
    /// Same address as HELP_CENTER_SIGNUP_DOMAIN_URL; change both together.
    /// </summary>
    public const string TENANT_BLOCKER_SUPPORT_URL = "https://www.vendor.example/help-center/join-existing-team?utm_source=internal-quanoren-app&utm_medium=signup&utm_campaign=chat+with+support";

    /// <summary>
    /// The general help link is a short redirect, while several other HELP_CENTER_ entries are
    /// direct pages.
    /// </summary>
    public const string HELP_CENTER_URL = "https://link.vendor.example/e/in-app-help-center";

    public const string HELP_CENTER_SHARING_LINKS = "https://www.vendor.example/help-center/sharing-links";

    public const string HELP_CENTER_INSTALL = "http://www.vendorsite.example/help-center/how-to-install-the-quanoren-desktop-app";

    /// <summary>
    /// This, TUTORIALS and WHATS_NEW live on the second host, the same one as
    /// SOUND_IMPORT_GUIDELINES and PRICING.
    /// </summary>
    public const string HELP_CENTER_KEYBOARD_SHORTCUTS = "https://www.vendorsite.example/help-center/keyboard-shortcuts";

    public const string TUTORIALS = "https://www.vendorsite.example/tutorials";

    public const string WHATS_NEW = "https://www.vendorsite.example/whats-new";

    /// <summary>
    /// These six short links share one path prefix, differ only in their last word, and carry no
    /// tags of their own.
    /// </summary>
    public const string HELP_CENTER_INVITE_USERS = "https://link.vendor.example/e/in-app-fg-seats";

    public const string HELP_CENTER_STORAGE_LIMIT = "https://link.vendor.example/e/in-app-fg-storage";

    public const string HELP_CENTER_UPLOAD_LIMIT = "https://link.vendor.example/e/in-app-fg-uploads";

    public const string HELP_CENTER_PRIVATE_SETTINGS = "https://link.vendor.example/e/in-app-fg-sharing";

    public const string HELP_CENTER_AR_VIEWER_POPUP = "https://link.vendor.example/e/in-app-fg-embed";

    public const string HELP_CENTER_OFFLINE_MODE = "https://link.vendor.example/e/in-app-fg-offline";

    /// <summary>
    /// Same address as TENANT_BLOCKER_SUPPORT_URL.
    /// </summary>
    public const string HELP_CENTER_SIGNUP_DOMAIN_URL = "https://www.vendor.example/help-center/join-existing-team?utm_source=internal-quanoren-app&utm_medium=signup&utm_campaign=chat+with+support";

    /// <summary>
    /// Direct help-center page with no tracking tags, unlike the signup entry above it.
    /// </summary>
    public const string HELP_CENTER_IMAGE_TRACKING_ANCHOR = "https://www.vendor.example/help-center/image-tracking-anchor";

    /// <summary>
    /// These upgrade links add internal-user=1 ahead of the utm parameters, and the other
    /// internal-user links below do the same.
    /// </summary>
    public const string PRICING_PAGE_UPGRADE_UTM = "https://www.vendor.example/pricing?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=upgrade&utm_medium=app";
    /// <summary>
    /// Same upgrade tags as PRICING_PAGE_UPGRADE_UTM; the #start fragment comes after the query, so
    /// the server still receives the tags.
    /// </summary>
    public const string PRICING_ORG_TALK_TO_US = "https://www.vendor.example/book-a-demo?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=upgrade&utm_medium=app#start";
    /// <summary>
    /// The query string is already percent-encoded, so anything added to it has to be encoded the
    /// same way.
    /// </summary>
    public const string PRICING_EDUCATION = "https://www.vendor.example/use-cases/education?internal-user=1&utm_campaign=education_of%5B%E2%80%A6%5Dource=internal-quanoren-app&utm_medium=app&utm_term=learn_more";
    public const string LEARN_MORE = "https://link.vendor.example/e/learn-more";

    public const string TERMS_AND_CONDITIONS_URL = "https://link.vendor.example/e/terms";

    /// <summary>
    /// Direct page with no tags, unlike TERMS_AND_CONDITIONS_URL, which is a short link.
    /// </summary>
    public const string PRIVACY_URL = "https://www.vendor.example/privacy-policy";

    public const string DESKTOP_UPGRADE_PLAN = "https://link.vendor.example/e/in-app-upgrade-plan";

    /// <summary>
    /// Plain download page; DOWNLOAD_QUANOREN_APPS_NOTIFICATION_URL adds onboarding tags to the
    /// same path.
    /// </summary>
    public const string DOWNLOAD_URL = "https://www.vendor.example/download";

    public const string OPTIMISATION_TUTORIAL = "https://link.vendor.example/e/3d-model-prep";

    /// <summary>
    /// Uses campaign help and adds a utm_content value, the only entry here with a content tag.
    /// </summary>
    public const string OPTIMISATION_LEARN_MORE = "https://www.vendor.example/help-center/3d-model-optimization?utm_source=internal-quanoren-app&utm_campaign=help&utm_medium=app&utm_content=Tooltips";

    /// <summary>
    /// Carries exactly the upgrade tags of PRICING_PAGE_UPGRADE_UTM, on a help-center page.
    /// </summary>
    public const string ACTIONS_LEARN_MORE = "https://www.vendor.example/help-center/interactive-actions?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=upgrade&utm_medium=app";

    public const string REQUEST_FEATURE = "https://link.vendor.example/e/feature-request";

    public const string WRITE_A_REVIEW = "https://link.vendor.example/e/review-invite";

    /// <summary>
    /// An external company profile page rather than one of the app's own hosts; no tags.
    /// </summary>
    public const string LINKEDIN = "https://www.linkedin.com/company/quanoren";

    /// <summary>
    /// The onboarding alert links share utm_campaign=onboarding and utm_medium=app-alerts; new
    /// alert links should keep both.
    /// </summary>
    public const string STORAGE_EXCEEDED_NOTIFICATION_URL = "https://www.vendor.example/help-center/how-team-storage-works?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    /// <summary>
    /// Each onboarding alert link points at a different page; only the path changes between them.
    /// </summary>
    public const string DOWNLOAD_QUANOREN_APPS_NOTIFICATION_URL = "https://www.vendor.example/download?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    public const string BOOK_MASTER_CLASS_NOTIFICATION_URL = "https://www.vendor.example/tutorials/the-quanoren-basics?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    public const string BOOK_A_DEMO_NOTIFICATION_URL = "https://www.vendor.example/book-a-demo?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    public const string SOURCE_3D_ASSETS_NOTIFICATION_URL = "https://www.vendor.example/help-center/sourcing-3d-files-to-use-in-quanoren?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    public const string EMBED_JIG_NOTIFICATION_URL = "https://www.vendor.example/features/embedded-viewing?internal-user=1&utm_source=internal-quanoren-app&utm_campaign=onboarding&utm_medium=app-alerts";

    /// <summary>
    /// Its campaign value uses + for spaces, as query strings allow, and its medium is app rather
    /// than app-alerts like the onboarding links above.
    /// </summary>
    public const string JIG_CAPACITY_NOTIFICATION_URL = "https://www.vendor.example/help-center/create?internal-quanoren-app&internal-user=1&utm_source=internal-quanoren-app&utm_campaign=free+plan+jig+limit&utm_medium=app";
}
}
