/*
 * Unity component that stores bonus settings in public fields and has no logic of its own.
 */
using UnityEngine;

public class bonus_distribution : MonoBehaviour {
    public BonusType type;
    public int every;
    public bool external;
    public bool enabled = true;
}
