/*
 * Holds a key number; its Unity callbacks are empty.
 */
using System;

[System.Serializable]
public class Key : UnityEngine.MonoBehaviour
{
    public int keyNumber;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }

}
