internal static class m
{
    internal static uint ComputeStringHash(string s) // Fowler/Noll/Vo FNV-1a 32-bit hash
    {
        // Null input returns 0, while an empty string returns the offset basis, so null and ""
        // hash differently.
        uint result = 0;
        if (s != null) {
            result = (uint)2166136261;
            for (int i = 0; i < s.Length;  i++) {
                // Multiplication wraps modulo 2^32 in an unchecked context, so the product never
                // throws on overflow.
                result = (((uint)s[i] ^ result)*(uint)16777619);

            }
        }

        return result;
    }
}
