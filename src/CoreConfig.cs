/*
 * Holds the scene's game environment and selectable players, reachable through a static Instance
 * that Awake sets.
 */
using UnityEngine;

public class CoreConfig : MonoBehaviour
{
    public static CoreConfig Instance;

    public GameEnvironment gameEnvironment;
    public PlayerConfig[] players;

    private void Awake()
    {
        Instance = this;
    }
}
