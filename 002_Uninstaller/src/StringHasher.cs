sealed class StringHasher {
    internal static uint ComputeFnvHash(string s) {
        var result = default(uint);
        if (s != null) {
            result = 0x811c9dc5;
            for (var i = 0; i < s.Length; ++i) {
                result = (s[i] ^ result) * 16777619;
            }
        }
        return result;
    }
}
