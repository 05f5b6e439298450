/*
 * Carries an author, title, text, parameterless void callback and extra key codes.
 */
using UnityEngine;

public struct Prompt
{
    public MonoBehaviour Author;
    public string Title;
    public string Text;
    public CallbackFunction Callback;
    public KeyCode[] AdditionalKeyCodes;

    public delegate void CallbackFunction();
}
