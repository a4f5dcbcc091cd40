/*
 * Numbers application categories; OTHER is zero, so a default-initialized value reads as OTHER.
 */
namespace belmelio.logic.Model.Enums
{
    public enum AppCategoryId
    {
        //---------------------------------------------
        OTHER = 0,
        USER_APP = 1,
        BROWSER = 2,
        MESSENGER = 3
        //---------------------------------------------
    }
}
