// Stand-ins for the JBConsole plug-in's add-ons: showing the console on a press, mailing the log,
// and the password entry; they show and send nothing.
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
    public bool Inverted;

    public static JBCEmail RegisterToConsole(string to, string subject)
    {
        if (!JBConsole.instance)
        {
            return null;
        }
        return JBConsole.instance.gameObject.AddComponent<JBCEmail>();
    }
}

/// <summary>
/// Asks for the console password before the console opens; Accepted once it was entered.
/// </summary>
public class JBPasswordEntry : MonoBehaviour
{
    public bool Accepted;
}
