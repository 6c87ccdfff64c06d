using UnityEngine;

// A selectable character: the model that the selection camera looks at.
[System.Serializable]
public class PlayerConfig
{
    public GameObject playerSelection;
}
