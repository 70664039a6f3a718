/*
 * One dialog step: its text, screen position, an optional pointer offset, and flags for the
 * controls shown, with next on by default.
 */
using System;
using UnityEngine;

namespace CYVANO.API.Model
{
	[Serializable]
	public class DialogData
	{
		public string text;
		public DialogPosition position;
		public bool showNext = true;
		public bool showPrev;
		public bool showPointer;
		public Vector2 pointerOffset;

		public DialogData( string text, DialogPosition position )
		{
			this.text = text;
			this.position = position;
		}

		public override string ToString()
		{
			return text;
		}
	}
}
