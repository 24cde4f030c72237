/*
 * Loads a list of sensitive words and masks them in text: GetWord runs CheckMess once per word in
 * load order, each pass working on the previous pass's output. CheckUserNameValid masks first and
 * then rejects the name if any listed symbol remains; because '*' is in that list, any name that
 * contained a sensitive word is rejected.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class SensitiveWordTable : MonoBehaviour
{

	[HideInInspector]
	private List<string> m_SensitiveWordData;

	void Awake()
	{
		m_SensitiveWordData = new List<string>();
	}

	public void InitData()
	{
		TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SensitiveWordConfig.protodata", false);
		ProtoData<SensitiveWordConfig> metaDatas = new ProtoData<SensitiveWordConfig>(asset.bytes);
		for (int i = 0; i < metaDatas.Count; i++)
		{
			SensitiveWordConfig data = metaDatas[i];
			m_SensitiveWordData.Add(data.word);
		}
	}

	void Update()
	{
	}

	public string GetWord(string enterWord)
	{
		for (int i = 0; i < m_SensitiveWordData.Count; i++)
		{
			enterWord = CheckMess(enterWord, m_SensitiveWordData[i]);
		}
		return enterWord;
	}

    public bool CheckUserNameValid(string enterWord)
    {
        char[] chArr = {'$', '#', '@', '%', '&', '*', '(', ')', '^', '[', ']', '<', '>'};
        enterWord = GetWord(enterWord);
        for (int i = 0; i < chArr.Length; i++)
        {
            int index = enterWord.IndexOf(chArr[i]);
            if (index >= 0)
            {
                return false;
            }
        }

        return true;
    }

	//检测敏感词的方法
	private string CheckMess(string enterStr, string matchStr)
	{
		// Expects a non-empty word, since match[0] is read for input characters.
		string enter = enterStr.ToLower();
		string match = matchStr.ToLower();
		bool startMatch = false;
		List<int> lisMatchStr = new List<int>();
		int matchOffset = 0;
		int lastMatchOffset = 0;
		for (int i = 0; i < enter.Length; i++)
		{
			// After a full match, reset so the next occurrence can begin a new one.
			if (matchOffset >= match.Length)
			{
				startMatch = false;
				matchOffset = 0;
			}
			// A match may only start where enough characters remain for the whole word; comparison
			// uses the lowercased copies, so matching ignores case.
			if (!startMatch && enter[i] == match[0] && (enter.Length - i) >= match.Length)
			{
				startMatch = true;
				lastMatchOffset = lisMatchStr.Count;
				matchOffset = 0;
			}
			if (startMatch == true)
			{
				if (enter[i] == match[matchOffset])
				{
					lisMatchStr.Add(i);
					matchOffset += 1;
				}
				else
				{
					// Spaces inside a partial match are skipped, so "b a d" still matches "bad".
					if (enter[i] == ' ')
						continue;
					else
					{
						// On a mismatch, drop this attempt's indices and resume scanning just
						// after its first matched character, since the loop's i++ moves past it.
						i = lisMatchStr[lastMatchOffset];
						lisMatchStr.RemoveRange(lastMatchOffset, lisMatchStr.Count - lastMatchOffset);
						startMatch = false;
						matchOffset = 0;
					}
				}
			}
		}
		// A match still open at the end of the input is incomplete and is discarded.
		if (startMatch && matchOffset < match.Length)
		{
			lisMatchStr.RemoveRange(lastMatchOffset, lisMatchStr.Count - lastMatchOffset);
		}

		List<int> replocaList = new List<int>();
		for (int i = 0; i < lisMatchStr.Count - 1; i++)
		{
			// Every kept match has exactly match.Length indices, so this skips the gap between the
			// last character of one match and the first of the next; only characters between
			// letters of the same match are marked for removal.
			if ((i + 1) % match.Length != 0)
			{
				int start = lisMatchStr[i];
				int end = lisMatchStr[i + 1];
				while (start < end - 1)
				{
					replocaList.Add(++start);
				}
			}
		}
		// Example: input "A b" with word "ab" keeps indices 0 and 2, marks index 1 for removal,
		// and returns "**"; characters outside matches keep their original case.
		char[] replocaArr = enterStr.ToCharArray();
		for (int i = 0; i < lisMatchStr.Count; i++)
		{
			int index = lisMatchStr[i];
			replocaArr[index] = '*';
		}
		string returnStr = string.Empty;
		for (int i = 0; i < replocaArr.Length; i++)
		{
			int index = replocaList.IndexOf(i);
			if (index < 0)
			{
				returnStr += replocaArr[i];
			}
		}
		enterStr = returnStr;
		return enterStr;
	}




}
