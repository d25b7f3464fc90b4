using UnityEngine;
using UnityEngine.UI;

public class graphicRaycasterHelper : MonoBehaviour
{
    void Start()
	{
	}

	// Update is called once per frame
	void Update()
    {
	}
}
