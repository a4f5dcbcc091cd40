namespace belmelio.logic.Model.Enums
{
    /// <summary>
    /// list wth possible global settings.
    /// the app settings type is here too
    /// </summary>
    public enum GlobalSettingTypes : short
    {
        NorreRiaFirstAppStart = 0,
        
        AdLocker = 1,
        Safebrowsing = 2,

        Firewall = 3,
        NetAccessOnlyForMessengers  = 4,
        NetAccessOnlyForBrowsers = 5,
        NetAccessOnlyIfScreenActive = 6,
        HTTPSFiltering = 7,

        AutoUpdateApplication = 8,
        AutoRunApplication = 9,
        
        AutoUpdateFilters = 10,
        DNSFiltering = 11,
        DNSCaching = 12,
        AutoStartAfterReboot = 13,
        FilteringCertificateEv = 14,
        InjectControlFirstStart = 15,
        InjectControl = 16,

        Http = 17,
        BlockedTrafficGrid = 18,

        // statistics kinds read under the names of the settings they belong to
        AllTraffic = AdLocker,
        AllTrafModel = Safebrowsing,
        AcceptedUrlGrid = Http
    }
}
