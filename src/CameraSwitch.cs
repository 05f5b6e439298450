/*
 * Cycles through a list of objects, leaving only the chosen one active and showing its name in a
 * UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    int m_CurrentActiveObject = 0;

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        int next = m_CurrentActiveObject + 1;
        // Wraps to the first object after the last: with three objects, index 2 goes to 0.
        if (next >= objects.Length)
            next = 0;

        for(int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == next);
        }

        m_CurrentActiveObject = next;

        text.text = objects[m_CurrentActiveObject].name;
    }
}
