// Stand-in for the TextTyper component: types its text into the Text beside it one character at a time
// (a rich-text tag at once), raising CharacterPrinted for each character and PrintCompleted at the end.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RedBlueGames.Tools.TextTyper
{
    public class TextTyper : MonoBehaviour
    {
        [Serializable] public class CharacterPrintedEvent : UnityEvent<string> { }

        public const float DefaultPrintDelay = 0.02f;
        public CharacterPrintedEvent CharacterPrinted = new CharacterPrintedEvent();
        public UnityEvent PrintCompleted = new UnityEvent();

        string text = "";
        int printed;
        float delay, nextPrint;
        bool typing;

        public void TypeText(string text, float printDelay)
        {
            this.text = text;
            printed = 0;
            delay = printDelay > 0 ? printDelay : DefaultPrintDelay;
            nextPrint = Time.time;
            typing = true;
            GetComponent<Text>().text = "";
        }

        public bool IsSkippable() { return typing; }

        public void Skip()
        {
            while (typing) PrintNext();
        }

        void Update()
        {
            while (typing && Time.time >= nextPrint)
            {
                PrintNext();
                // Every character waits the same delay; the library's TextTyper pauses longer
                // after punctuation.
                nextPrint += delay;
            }
        }

        void PrintNext()
        {
            int length = 1;
            if (text[printed] == '<' && text.IndexOf('>', printed) > printed) length = text.IndexOf('>', printed) - printed + 1;
            string piece = text.Substring(printed, length);
            printed += length;
            GetComponent<Text>().text = text.Substring(0, printed);
            if (length == 1) CharacterPrinted.Invoke(piece);
            if (printed >= text.Length)
            {
                typing = false;
                PrintCompleted.Invoke();
            }
        }
    }
}
