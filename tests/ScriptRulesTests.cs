/*
 * Checks the text-script parser, the command lookup and the save-data helpers by calling them
 * directly, with no engine running. The parser tests read tags, attributes, lines and comment
 * lines. The command tests turn a tag and its attributes into a command object, and the element
 * tests cover the attribute readers. Many calls take the line by ref and consume part of it. So
 * the order of GetTag, GetElementName, GetValue and AnalysisTagEnd below follows how a caller
 * walks one line from left to right.
 */
using System.Collections;
using System.Collections.Generic;
using Prirobex;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the text-script parser and of the save-data helpers that later jobs rest on; they need
/// no running engine.
/// </summary>
public class ScriptRulesTests
{
	//---------------------------------------------------------------------------
	// TextAssetAnalysis
	//---------------------------------------------------------------------------
	[Fact]
	public void Tag_IsCutAtSpaceShortEndOrEnd()
	{
		// The tag name ends at the first space, "/>" or ">", or at the end of the text if none
		// comes; text that does not start with "<" gives the empty string.
		Assert.Equal("bgm", TextAssetAnalysis.GetTag("<bgm id=\"10\"/>"));
		Assert.Equal("b", TextAssetAnalysis.GetTag("<b>text</b>"));
		Assert.Equal("fin", TextAssetAnalysis.GetTag("<fin/>"));
		Assert.Equal("fin", TextAssetAnalysis.GetTag("<fin"));
		Assert.Equal(string.Empty, TextAssetAnalysis.GetTag("plain text"));

		string line = "<voice3D id=\"v1\" wait=\"NO\"/>";
		// The ref overload also consumes the name, leaving the line from the space after it, so
		// attribute reading can begin at once.
		Assert.Equal("voice3D", TextAssetAnalysis.GetTag(ref line));
		Assert.Equal(" id=\"v1\" wait=\"NO\"/>", line);
	}

	[Theory]
	[InlineData("\"", "\"")]
	[InlineData("“", "”")]
	[InlineData("”", "”")]
	public void Attributes_AreReadInTurnWithEachQuoteKind(string open, string close)
	{
		// This builds the rest of a tag after GetTag(ref) has taken its name. Each GetElementName
		// and GetValue pair consumes one attribute, and IsAnalysisTagEnd turns true only once "/>"
		// is all that is left.
		string line = " id=" + open + "10" + close + " loop=" + open + "1" + close + "/>";
		Assert.Equal("id", TextAssetAnalysis.GetElementName(ref line));
		Assert.Equal("10", TextAssetAnalysis.GetValue(ref line));
		Assert.False(TextAssetAnalysis.IsAnalysisTagEnd(line));
		Assert.Equal("loop", TextAssetAnalysis.GetElementName(ref line));
		Assert.Equal("1", TextAssetAnalysis.GetValue(ref line));
		Assert.True(TextAssetAnalysis.IsAnalysisTagEnd(line));

		// A value asked for by name, as the config reads "int" and "float", is that attribute's.
		line = "<point float=" + open + "1.5" + close + " int=" + open + "2" + close + "/>";
		Assert.Equal("2", TextAssetAnalysis.GetValue(line, "int"));
		// When the tag lacks the named attribute, the result is null, not the empty string.
		Assert.Null(TextAssetAnalysis.GetValue("<print float=" + open + "1.5" + close + "/>", "int"));
	}

	[Fact]
	public void Text_IsSplitIntoLines_WithOrWithoutAFinalBreak()
	{
		// A split at another key leaves the line split as it is.
		Assert.Equal(new[] { "a", "b" }, TextAssetAnalysis.SplitText("a,b", ","));
		// Both "\r\n" and "\n" end a line, and a final break adds no empty last entry.
		Assert.Equal(new[] { "a", "b" }, TextAssetAnalysis.SplitText("a\r\nb\n"));
		Assert.Equal(new[] { "a", "b" }, TextAssetAnalysis.SplitText("a\nb"));
	}

	[Fact]
	public void CommentLines_OnlyAtLineStart_AreDropped()
	{
		// Only lines whose first characters are "//" are removed; an indented "//" stays, and the
		// kept lines keep their order.
		var lines = TextAssetAnalysis.RemoveCommentLine(new[] { "// note", "text", "  // kept", "<fin/>" });
		Assert.Equal(new[] { "text", "  // kept", "<fin/>" }, lines);
	}

	[Fact]
	public void SeveralTagsOnOneLine_AreWalkedOneByOne()
	{
		// IsExistText is false when a line holds only tags and true once any text lies outside
		// them.
		Assert.False(TextAssetAnalysis.IsExistText("<a/><b>"));
		Assert.True(TextAssetAnalysis.IsExistText("<b>bold"));

		string line = "<b><i>x";
		Assert.Equal("b", TextAssetAnalysis.GetTag(ref line));
		// AnalysisTagEnd drops everything through the ">" of the tag just read, exposing the next
		// tag or the text after it; without it the second GetTag would read leftovers of the
		// first.
		TextAssetAnalysis.AnalysisTagEnd(ref line);
		Assert.Equal("<i>x", line);
		Assert.Equal("i", TextAssetAnalysis.GetTag(ref line));
		TextAssetAnalysis.AnalysisTagEnd(ref line);
		Assert.Equal("x", line);
	}

	//---------------------------------------------------------------------------
	// CommandTagManager
	//---------------------------------------------------------------------------
	static CommandTagManager NewTagManager()
	{
		// Each test builds its own manager, so no registration carries over between tests.
		var manager = new CommandTagManager();
		manager.InitializeOnce(CommandTable.commandArray_);
		return manager;
	}

	[Fact]
	public void RegisteredTag_GivesItsCommandAndAttributes()
	{
		var manager = NewTagManager();
		string line = "<bgm id=\"10\" loop=\"1\"/>";
		string tag = TextAssetAnalysis.GetTag(ref line);
		var element = new CommandElement();

		// For a registered tag, one call both picks the command and reads the remaining attributes
		// from line into element.
		var command = manager.GetCommandFromTag(tag, ref line, ref element);

		Assert.IsType<CommandBGM>(command);
		Assert.Equal("10", element.GetValue("id"));
		Assert.True(element.IsLoop());
	}

	[Fact]
	public void UnknownTag_GivesNoCommand()
	{
		var manager = NewTagManager();
		string line = " a=\"1\"/>";
		var element = new CommandElement();

		// An unregistered tag yields null and no attribute is read into element.
		Assert.Null(manager.GetCommandFromTag("nosuchtag", ref line, ref element));
		Assert.Empty(element.GetElementNames());
	}

	[Fact]
	public void PlainTextLine_GoesToTheTextCommand()
	{
		var manager = NewTagManager();
		string line = "Hello<fin/>";
		var element = new CommandElement();

		// The empty tag selects the text command. It takes the text up to the next "<", appends a
		// newline and leaves the tag for the next call; with no tag left, the whole line is taken
		// and line becomes empty.
		var command = manager.GetCommandFromTag(string.Empty, ref line, ref element);

		Assert.IsType<CommandTextCustom>(command);
		Assert.Equal("Hello\n", element.GetValue("text"));
		Assert.Equal("<fin/>", line);

		line = "just text";
		element = new CommandElement();
		manager.GetCommandFromTag(string.Empty, ref line, ref element);
		Assert.Equal("just text\n", element.GetValue("text"));
		Assert.Equal(string.Empty, line);
	}

	//---------------------------------------------------------------------------
	// CommandElement
	//---------------------------------------------------------------------------
	[Fact]
	public void ElementReaders_ParseTheirText()
	{
		var element = new CommandElement();
		// Vectors are comma-separated floats, with or without spaces. A two-part scale gets 1 for
		// z, as the expected (2, 3, 1) shows, and loop "0" reads as false.
		element.Add("Position", "1, 2.5, -3");
		element.Add("scale", "2,3");
		element.Add("loop", "0");
		element.Add("time", "1.5");

		var pos = Vector3.zero;
		Assert.True(element.GetPosition(ref pos));
		Assert.Equal(new Vector3(1f, 2.5f, -3f), pos);
		Assert.Equal(new Vector3(2f, 3f, 1f), element.GetScale());
		Assert.False(element.IsLoop());
		float time = 0f;
		Assert.True(element.GetTime(ref time));
		Assert.Equal(1.5f, time);
		float inTime = 0f;
		// A reader for an attribute that was never added returns false.
		Assert.False(element.GetInTime(ref inTime));

		var empty = new CommandElement();
		// With no scale, GetScale falls back to Vector3.one, while GetPosition returns false.
		Assert.Equal(Vector3.one, empty.GetScale());
		Assert.False(empty.GetPosition(ref pos));
	}

	[Fact]
	public void GetID_HandsTheTextToTheCallback()
	{
		var element = new CommandElement();
		element.Add("id", "BGM_10");
		int id = 0;
		// GetID passes the attribute's text to the callback and stores its result, so "BGM_10"
		// maps to 10 here; without an id attribute it returns false.
		Assert.True(element.GetID(ref id, name => name == "BGM_10" ? 10 : -1));
		Assert.Equal(10, id);
		Assert.False(new CommandElement().GetID(ref id, name => 1));
	}

	//---------------------------------------------------------------------------
	// BitArrayUtility, DictionaryUtility
	//---------------------------------------------------------------------------
	[Fact]
	public void BitArray_RoundTripsThroughHex()
	{
		var bits = new BitArray(16);
		bits[1] = true;
		bits[3] = true;
		bits[15] = true;
		// Each eight bits become two hex digits, lowest index as lowest bit: bits 1 and 3 give
		// 0x0A, and bit 15 (bit 7 of the second byte) gives 0x80, hence "0A80".
		Assert.Equal("0A80", BitArrayUtility.ToString(bits));

		var back = BitArrayUtility.ToBitArray("0A80");
		Assert.Equal(16, back.Length);
		Assert.True(back[1] && back[3] && back[15]);
		Assert.False(back[0] || back[2]);

		// A 4-bit array writes as the empty string, non-hex text gives an array with bit 0 clear,
		// and empty text gives null.
		Assert.Equal(string.Empty, BitArrayUtility.ToString(new BitArray(4)));
		Assert.False(BitArrayUtility.ToBitArray("ZZ")[0]);
		Assert.Null(BitArrayUtility.ToBitArray(string.Empty));
	}

	[Fact]
	public void SaveJson_DropsCommentsButKeepsSlashesInsideStrings()
	{
		// Both the whole-line and the trailing comment are removed before parsing, while the "//"
		// inside the quoted value stays part of the string.
		var rows = Serializer.ConvertJsonToData("// saved\n[{\"url\":\"http://example.com/a\"}] // one row\n");
		Assert.Equal("http://example.com/a", rows[0]["url"]);
	}

	[Fact]
	public void Dictionary_ConvertsOrFallsBack()
	{
		var dict = new Dictionary<string, object> { { "n", "12" }, { "f", 2.5 }, { "s", 7 } };
		// Values convert whatever their stored type: the string "12" to 12, the double 2.5 to 2.5f
		// and the int 7 to "7". A missing key or a null dictionary gives the default passed in.
		Assert.Equal(12, DictionaryUtility.ToInt(dict, "n"));
		Assert.Equal(2.5f, DictionaryUtility.ToFloat(dict, "f"));
		Assert.Equal("7", DictionaryUtility.ToString(dict, "s"));
		Assert.Equal(-1, DictionaryUtility.ToInt(dict, "missing", -1));
		Assert.Equal("d", DictionaryUtility.ToString(null, "s", "d"));
	}
}
