namespace V
{
    static class Message
    {
        public static readonly string EngFormatStringMessage = "Message {0}, action {1}, direction {2}";
    }

    static class FilterModel
    {
        public static readonly string NullConverterFromModel = ci.bmj();
        public static readonly string NullStream = ci.bmk();
        public static readonly string ActiveFlagFailure = "Wrong Active value";
        public static readonly string ProgressRangeFailure = "Wrong Progress value";
        public static readonly string NameNullFailure = ci.bmn();
        public static readonly string DescNullFailure = "Wrong Description value";
    }
}
