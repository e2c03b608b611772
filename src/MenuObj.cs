/*
 * A base for menu screens; MenuManager calls its virtual Init, which is empty by default, after
 * showing a screen.
 */
using UnityEngine;

public class MenuObj : MonoBehaviour {

    public virtual void Init() { }
}
