using UnityEngine;

/// <summary>
/// Chs has value 0, so it is the default MWLanguage.
/// </summary>
public enum MWLanguage
{
	Chs,         ///<简体中文（Simplified Chinese）
	Eng         ///<英语（English）
} 
