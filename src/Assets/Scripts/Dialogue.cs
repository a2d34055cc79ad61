using UnityEngine;

/// <summary>
/// Represents a simple dialogue data class, consisting of dialogue parts split by a specified break
/// </summary>
[CreateAssetMenu(fileName ="Dialogue", menuName ="Custom/Dialogue", order = 1)]
public class Dialogue : ScriptableObject
{
    /// <summary>
    /// The dialogue parts.
    /// </summary>
    [SerializeField]
    private Part[] dialogueParts;

    /// <summary>
    /// Gets the part from this Dialogue instance.
    /// </summary>
    /// <returns>The part.</returns>
    public Part GetPart(int index)
    {
        // Out-of-range indices, including negative ones, return null instead of throwing, so
        // reading past the last part yields null. Assumes dialogueParts is assigned.
        if (index < 0 || index >= dialogueParts.Length)
        {
            return null;
        }

        return dialogueParts[index];
    }

    /// <summary>
    /// Nested and serializable so the parts are stored and edited inside the Dialogue asset; the
    /// accessors below are read-only.
    /// </summary>
    [System.Serializable]
    public class Part
    {
        /// <summary>
        /// The text of this dialogue part.
        /// </summary>
        [TextArea]
        [SerializeField]
        private string text;

        /// <summary>
        /// The seconds to stay visible with no additional interaction required after showing the text completely.
        /// </summary>
        [SerializeField]
        private float stayDuration = 1;

        /// <summary>
        /// The time per character of the fade in.
        /// </summary>
        [SerializeField]
        private float timePerChar = 0.25f;

        

        /// <summary>
        /// Gets the text of this dialogue part.
        /// </summary>
        /// <returns>The text.</returns>
        public string GetText()
        {
            return this.text;
        }

        /// <summary>
        /// Gets the stay duration in seconds.
        /// </summary>
        /// <returns>The stay duration.</returns>
        public float GetStayDuration()
        {
            return this.stayDuration;
        }

        /// <summary>
        /// Gets the time per character of this dialogue part.
        /// </summary>
        /// <returns>The time per char.</returns>
        public float GetTimePerChar()
        {
            return this.timePerChar;
        }
    }
}
