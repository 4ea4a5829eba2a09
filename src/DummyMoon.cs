/*
 * A MonoBehaviour whose constructor, Start and Update all do nothing.
 */
using UnityEngine;

public class DummyMoon : MonoBehaviour
{
    public DummyMoon()
    {
    }
		
    void Start()
    {
    }

    void Update()
    {
    }
}
