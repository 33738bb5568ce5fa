/*
 * Contract for dialogue boxes: speak left, right or without a portrait, or close, each returning
 * something to yield on.
 */
using UnityEngine;

public abstract class ChatBase : MonoBehaviour {
    public abstract YieldInstruction SpeakLeft(string icon, string text, float wait = 0);
    public abstract YieldInstruction SpeakRight(string icon, string text, float wait = 0);
    public abstract YieldInstruction SpeakEmpty(string text, float wait = 0);
    public abstract YieldInstruction Close();
}
