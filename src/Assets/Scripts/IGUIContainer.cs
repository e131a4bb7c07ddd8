using UnityEngine;

public class IGUIContainer : MonoBehaviour
{
    public GUIControls interface_Controls;
    public GUIBoosters interface_Boosters;
}
