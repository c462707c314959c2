/*
 * Checks the Quarevo.Tools JSON library on the operations the trainer relies on. A message is
 * parsed, read through typed accessors, changed, and printed in both ToString forms; each form
 * must parse back. Escaped keys and values must survive a round trip. A missing key must read as
 * null and default values without being added, until something is written through it. Numbers must
 * be written and read with the invariant culture even when the thread runs under a culture that
 * uses a decimal comma.
 */
using System.Globalization;
using System.Threading;
using Quarevo.Tools;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The JSON library of Quarevo.Tools: what the trainer does with it (read a message, change it,
	/// send it back as text) and the rules that job rests on.
	/// </summary>
	public class JsonTests
	{
		[Fact]
		public void ParseReadChangeAndPrintBack()
		{
			JSONNode lRoot = JSON.Parse("{\"user\": {\"name\": \"Ana\", \"id\": 7}, \"scores\": [1.5, 2, 3], \"ok\": true}");

			Assert.Equal("Ana", (string)lRoot["user"]["name"]);
			Assert.Equal(7, lRoot["user"]["id"].AsInt);
			Assert.Equal(1.5f, lRoot["scores"][0].AsFloat);
			Assert.Equal(3, lRoot["scores"].AsArray.Count);
			Assert.True(lRoot["ok"].AsBool);

			lRoot["user"]["id"].AsInt = 8;
			lRoot["user"]["name"] = "Bob";
			// The scores array now has four items, so the new 4 sits at index 3.
			lRoot["scores"].Add(new JSONData(4));

			// The parameterless ToString and ToString(string.Empty) are two output forms, and both
			// must parse back to the same values.
			foreach (string lText in new[] { lRoot.ToString(), lRoot.ToString(string.Empty) })
			{
				JSONNode lBack = JSONNode.Parse(lText);
				Assert.Equal("Bob", lBack["user"]["name"].Value);
				Assert.Equal(8, lBack["user"]["id"].AsInt);
				Assert.Equal(4, lBack["scores"][3].AsInt);
				Assert.True(lBack["ok"].AsBool);
			}
		}

		[Fact]
		public void EscapedTextComesBackUnchanged()
		{
			// The string mixes quotes, backslashes, a newline, a tab, a control character, a
			// non-ASCII letter and a slash, and the key holds a quote too, so every escape path is
			// crossed.
			string lText = "say \"hi\"\\ C:\\temp\nline\ttab \u0001 é /";
			JSONClass lObject = new JSONClass();
			lObject.Add("k\"ey", new JSONData(lText));

			JSONNode lBack = JSON.Parse(lObject.ToString());

			Assert.Equal(lText, lBack["k\"ey"].Value);
			Assert.Equal("é/", JSON.Parse("[\"\\u00e9\\/\"]")[0].Value);
		}

		[Fact]
		public void MissingKeyIsNullAndAddsNothingUntilWritten()
		{
			JSONClass lObject = (JSONClass)JSON.Parse("{\"a\": 1}");

			// A missing key compares equal to null, yet it can still be indexed deeper without
			// throwing.
			Assert.True(lObject["missing"] == null);
			Assert.True(lObject["missing"]["deeper"] == null);
			Assert.Null((string)lObject["missing"]);
			Assert.Equal(0, lObject["missing"].AsInt);
			Assert.Null(lObject["missing"].AsObject);
			// Reading the missing key five ways added nothing: only "a" remains.
			Assert.Equal(1, lObject.Count);

			lObject["count"].AsInt = 5;
			lObject["nested"]["flag"].AsBool = true;

			// Three keys: "a", "count", and "nested". Writing through a missing node adds it, even
			// two levels deep.
			Assert.Equal(3, lObject.Count);
			Assert.Equal(5, lObject["count"].AsInt);
			Assert.True(JSON.Parse(lObject.ToString())["nested"]["flag"].AsBool);
		}

		[Fact]
		public void NumbersUseTheInvariantCulture()
		{
			CultureInfo lCulture = Thread.CurrentThread.CurrentCulture;
			try
			{
				// fr-FR writes 2.25 as "2,25", so any culture-bound formatting would fail the
				// checks below.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");

				JSONClass lObject = new JSONClass();
				lObject.Add("f", new JSONData(1.5f));
				lObject.Add("d", new JSONData(0.1));
				lObject["f"].AsFloat = 2.25f;

				Assert.Equal("2.25", lObject["f"].Value);
				Assert.Equal("0.1", lObject["d"].Value);
				JSONNode lBack = JSON.Parse(lObject.ToString());
				Assert.Equal(2.25f, lBack["f"].AsFloat);
				Assert.Equal(0.1, lBack["d"].AsDouble);
				// A comma-decimal string is not read as 1.5: the accessor gives 0.
				Assert.Equal(0f, JSON.Parse("{\"x\": \"1,5\"}")["x"].AsFloat);

				// The sampling arrays sent to the server are written the same way.
				Quarevo.Vulcan.Object.MbJSONFloatArray lSamples = new Quarevo.Vulcan.Object.MbJSONFloatArray();
				lSamples.add(1.5f);
				lSamples.add(2f);
				// This array writes with spaces inside the brackets and prints 2f as "2", with no
				// decimals.
				Assert.Equal("[ 1.5, 2 ]", lSamples.ToString());
			}
			finally
			{
				// Restores the thread's culture so later tests on the same thread are not
				// affected.
				Thread.CurrentThread.CurrentCulture = lCulture;
			}
		}
	}
}
