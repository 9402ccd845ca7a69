// Stand-ins for the JBConsole plug-in's add-ons: showing the console on a press, mailing the log,
// and the password entry; they hold their settings and show nothing.
using UnityEngine;

public class JBCVisibleOnPress : MonoBehaviour
{
    public static JBCVisibleOnPress RegisterToConsole()
    {
        return JBConsole.instance ? JBConsole.instance.gameObject.AddComponent<JBCVisibleOnPress>() : null;
    }
}

public class JBCEmail : MonoBehaviour
{
    public string To;
    public string Subject;
    public bool Inverted;

    public static JBCEmail RegisterToConsole(string to, string subject)
    {
        if (!JBConsole.instance)
        {
            return null;
        }
        var email = JBConsole.instance.gameObject.AddComponent<JBCEmail>();
        email.To = to;
        email.Subject = subject;
        return email;
    }
}

/// <summary>
/// Asks for the console password before the console opens; Accepted once it was entered.
/// </summary>
public class JBPasswordEntry : MonoBehaviour
{
    public bool Accepted;
}
