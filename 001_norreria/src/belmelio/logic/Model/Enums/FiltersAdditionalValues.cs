namespace belmelio.logic.Model.Enums
{
    /// <summary>
    /// additional values for filters
    /// for example for save of statistics and for saving lists and so on
    /// </summary>
    public enum FiltersAdditionalValues
    {
        DEFINITIONS_RESOURCE = 1,
        SB_ALL = 50,
        //---------------------------------------------
        REQUEST_FILTER_START_ID = 1000
        //---------------------------------------------
    }
}
