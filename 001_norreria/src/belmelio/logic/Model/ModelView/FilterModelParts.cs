using System;

namespace belmelio.logic.Model.ModelView
{
    /// <summary>
    /// This enum describes the parts of messages type FILTER
    /// </summary>
    [Flags]
    public enum FilterModelParts
    {
        Id = 0,
        Version = 1,
        Date = 2,
        Size = 4,
        Progress = 8,
        Active = 16,
        Name = 32,
        Description = 64,
        FilterInfo = 7
    }
}
