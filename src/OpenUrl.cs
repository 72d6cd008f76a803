/*
 * Passes the string in the link field to Unity's Application.OpenURL when OpenLink is called, for
 * example from a UI button.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    public string link;

    public void OpenLink()
    {
        Application.OpenURL(link);
    }

}
