/*
 * Each frame while active, invokes the sibling Button's onClick listeners as if clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class ClickKostil : MonoBehaviour
{
    void Click()
    {
        GetComponent<Button>().onClick.Invoke();
    }

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            Click();
        }
    }
}
