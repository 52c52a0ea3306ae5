/*
 * Holds one tutorial text entry, linking a tutorial flag to one talk line with its character, face
 * and message, where the message defaults to an empty string.
 */
using System;
using UnityEngine;

namespace tutorial
{
	[Serializable]
	public class TutorialTextCsvData
	{
		[Serializable]
		public class TalkCsvData{
			public int		id;
			public int		chr_id;
			public int		face_id;
			public string	msg = string.Empty;
		}
		public TUTORIAL_FLAG	tutorialKind;
		public TalkCsvData		textData;
	}
}
