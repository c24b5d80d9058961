public class AndroidMM
{
    /** Player's HP, saved as "fHP" after a paid billing result */
    public static float fHP;

    /** Splits a billing result "<code>|<status>" on '|' */
    public static string[] StringSplit(string result)
    {
        const char GubunPipe = '|';
        return result.Split(GubunPipe);
    }
}
