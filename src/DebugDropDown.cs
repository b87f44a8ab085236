/*
 * Replaces the attached Dropdown's options with the numbers 1 to 50 as text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugDropDown : MonoBehaviour
{
    public string type;

    Dropdown dd;

	void Start ()
    {
        dd = GetComponent<Dropdown>();

        dd.options.Clear();
        for (int i = 1; i <= 50; i++)
        {
            Dropdown.OptionData option = new Dropdown.OptionData("" + i);
            dd.options.Add(option);
        }
    }
}
