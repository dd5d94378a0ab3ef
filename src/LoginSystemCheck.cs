/*
 * Static checks for login form input that return a status string, "OK" or an error tag, rather
 * than throwing; a null argument still throws on Length.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoginSystemCheck 
{
    public static string CheckMobilePhone(string mobilePhone)
    {
        // Requires exactly 11 characters, each '0' to '9'. For example, "1380013800" has 10
        // characters and returns LengthError.
        if (mobilePhone.Length != 11)
            return "LengthError";
        for (int i=0; i<mobilePhone.Length; ++i)
        {
            if (mobilePhone[i] < '0' || mobilePhone[i] > '9')
                return "DigitError";
        }

        return "OK";
    }

    public static string CheckPassword(string password)
    {
        // Length 6 to 20 inclusive.
        if (password.Length < 6 || password.Length > 20)
            return "LengthError";
        for (int i=0; i<password.Length; ++i)
        {
            // The range '!' to '~' is printable ASCII without the space, so any space or non-ASCII
            // character returns CharError.
            if (password[i] < '!' || password[i] > '~')
                return "CharError";
        }

        return "OK";
    }

    public static bool CheckGiftCode(string one, string two, string three, string four)
    {
        if (one.Length == 4 && two.Length == 4 && three.Length == 4 && four.Length == 4)
            return true;

        return false;
    }
}
