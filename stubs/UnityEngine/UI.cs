// Stand-in for the engine's UI Text: what a player would read is printed, the object's name and
// the new text, whenever the text changes.
using System;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		private string mText = "";

		public string text
		{
			get { return mText; }
			set
			{
				if (value == mText) return;
				mText = value;
				Console.WriteLine("text " + gameObject.name + ": " + value);
			}
		}
	}
}
