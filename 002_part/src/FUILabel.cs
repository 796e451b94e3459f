using UnityEngine;
using System.Text.RegularExpressions;

//支持多语言解析
/// <summary>
///  FUILabel
/// </summary>
public class FUILabel : UILabel
{

	public string language;
	public UILabel LabelText;

	protected override void Awake()
	{
		base.Awake();
		// The key is resolved only when it is set and the text does not already equal it.
		if (!string.IsNullOrEmpty(language) && text != language)
		{
			text = Lang.get(language);
			checkLang();
		}
	}

	public override void ProcessText()
	{
		base.ProcessText();
		checkLang();
	}

	void checkLang()
	{
		// [lang=key] tags resolve only in play mode; the literal "\n" is converted in the editor
		// too.
		if (Application.isPlaying)
			text = Regex.Replace(text, @"\[lang\=(.+?)\]", replaceLang);
		text = text.Replace("\\n", "\n");
	}

	string replaceLang(Match match)
	{
		return Lang.get(match.Groups[1].Value);
	}

	/// <summary>
	/// 设置文本 带多语言
	/// </summary>
	/// <param name="languagePackStr"></param>
	/// <param name="args">Filled into the {0}, {1}... of the text once its [lang=key] tags are resolved.</param>
	public void setText(string languagePackStr, params string[] args)
	{
		base.text = languagePackStr;
		checkLang();
		if (args != null && args.Length > 0)
			text = string.Format(text, args);
	}

	//去除BBCode标记
	public void ClearBBCode()
	{
		// Strips every bracketed tag, including any unresolved [lang=...] tags.
		text = Regex.Replace(text, @"\[(.+?)\]", string.Empty);
	}

	//复制文本
	private void CopyText()
	{
		TextEditor _te = new TextEditor();

		_te.content = new GUIContent(LabelText.text);
		_te.OnFocus();
		_te.Copy();
	}
}
