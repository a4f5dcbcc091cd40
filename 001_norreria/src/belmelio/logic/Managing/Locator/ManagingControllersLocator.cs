/*
 * Holds one shared instance of each managing controller behind a single process-wide object. All
 * ten controllers are created when the locator's static field is initialized, and each property
 * returns that same instance. Callers that reach a controller through Instance therefore share it
 * rather than creating their own.
 */
using belmelio.logic.Managing.Controllers;

namespace belmelio.logic.Managing.Locator
{
  public class ManagingControllersLocator
  {
    /// <summary>
    /// The static field initializer sets this eagerly, and the runtime runs it once before the
    /// value is first read.
    /// </summary>
    private static ManagingControllersLocator _instance = new ManagingControllersLocator();
    /// <summary>
    /// These fields are assigned only here and are never replaced, so each controller lives as long
    /// as the locator.
    /// </summary>
    private GlobalSettingsController _globalSettingsController = new GlobalSettingsController();
    private DomainsController _domainsController = new DomainsController();
    private ServiceStopController _serviceStopController = new ServiceStopController();
    private StopFilteringController _stopFilteringController = new StopFilteringController();
    private StartFilteringController _startFilteringController = new StartFilteringController();
    private AppsController _appsController = new AppsController();
    private FiltersController _filtersController = new FiltersController();
    private ActivationController _activationController = new ActivationController();
    private FeedbackController _feedbackController = new FeedbackController();
    private RegistrationController _registrationController = new RegistrationController();

    /// <summary>
    /// Private so that Instance is the only way to obtain the locator.
    /// </summary>
    private ManagingControllersLocator()
    {
    }

    /// <summary>
    /// Singleton класса ManagingControllersLocator  
    /// </summary>
    public static ManagingControllersLocator Instance
    {
      // Returns the same object on every call; no locking is needed because the value is set once,
      // during type initialization.
      get { return _instance; }
    }

    /// <summary>
    /// Контроллер для работы с глобальными настройками 
    /// </summary>
    public GlobalSettingsController GlobalSettingsController
    {
      get { return _globalSettingsController; }
    }

    /// <summary>
    /// Контроллер для работы с доменами 
    /// </summary>
    public DomainsController DomainsController
    {
      get { return _domainsController; }
    }

    /// <summary>
    /// Контроллер для работы с остановкой сервисов 
    /// </summary>
    public ServiceStopController ServiceStopController
    {
      get { return _serviceStopController; }
    }

    /// <summary>
    /// Контроллер для работы с остановкой фильтрации  
    /// </summary>
    public StopFilteringController StopFilteringController
    {
      get { return _stopFilteringController; }
    }

    /// <summary>
    /// Контроллер для работы подтверждения запуска фильтрации    
    /// </summary>
    public StartFilteringController StartFilteringController
    {
      get { return _startFilteringController; }
    }

    public AppsController AppsController
    {
      get { return _appsController; }
    }

    public FiltersController FiltersController
    {
      get {return _filtersController; }
    }

		public ActivationController ActivationController
    {
      get { return _activationController; }
    }

    public FeedbackController FeedbackController
    {
      get { return _feedbackController; }

    }

    public RegistrationController RegistrationController
    {
        get { return _registrationController; }
    }

  }
}
