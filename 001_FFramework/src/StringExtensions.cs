public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static int ToInt(this string s)
    {
        return int.Parse(s);
    }

    public static double ToDouble(this string s)
    {
        // Parses with the current culture and throws on null or unparsable text.
        return double.Parse(s);
    }
}
