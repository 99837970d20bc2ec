/*
 * Checks how SrvResponse parses account server answers: a live encrypted item list, a round trip
 * through its private AES_encrypt, plain OK and refusal texts, empty, null and too-short input,
 * and a tampered checksum. Encrypted answers are built as OK, then the hex MD5 of the encrypted
 * text, then the encrypted text.
 */
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using milaFen;
using Xunit;

namespace GO.Tests
{
	public class ResponseTests
	{
		static string Post(string form)
		{
			using (WebClient web = new WebClient())
			{
				web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				return web.UploadString(Servers.AccountUrl, form);
			}
		}

		[Fact]
		public void DecodesTheServersEncryptedItemLine()
		{
			Servers.Start();
			SrvResponse r = new SrvResponse(Post("action=items"));

			Assert.Equal(ResponseStatus.Success, r.Status);
			Assert.StartsWith("LandRaider,", r.Text);
			Assert.Contains(";TerraHulk,", r.Text);
		}

		[Fact]
		public void KeepsEveryLineOfAnAnswerWithoutItsPadding()
		{
			// Reflection reaches the private static encryptor; the MD5 is taken over the encrypted
			// string, not the plaintext, as 32 lowercase hex digits.
			string encrypted = (string)typeof(SrvResponse).GetMethod("AES_encrypt", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "first\nsecond" });
			StringBuilder md5 = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(encrypted)))
				md5.Append(b.ToString("x2"));

			Assert.Equal("first\nsecond", new SrvResponse("OK" + md5 + encrypted).Text);
		}

		[Fact]
		public void PlainAnswersAndBrokenOnes()
		{
			Assert.Equal(ResponseStatus.Success, new SrvResponse("OK").Status);

			SrvResponse negative = new SrvResponse("wrong username or password");
			Assert.Equal(ResponseStatus.Negative, negative.Status);
			Assert.Equal("wrong username or password", negative.Text);

			Assert.Equal("connection to server lost", new SrvResponse("").Text);
			Assert.Equal(ResponseStatus.Error, new SrvResponse(null).Status);

			// OK plus ten characters is too short to hold a 32-digit MD5, so it counts as a
			// communication error.
			SrvResponse shortOne = new SrvResponse("OK0123456789");
			Assert.Equal(ResponseStatus.Error, shortOne.Status);
			Assert.Equal("communication error", shortOne.Text);
		}

		[Fact]
		public void RejectsAnAnswerWhoseMd5DoesNotMatch()
		{
			Servers.Start();
			string answer = Post("action=items");
			// Flips the first checksum digit between 0 and 1 and leaves the payload intact, so
			// only the MD5 comparison can fail.
			string broken = answer.Substring(0, 2) + (answer[2] == '0' ? '1' : '0') + answer.Substring(3);

			SrvResponse r = new SrvResponse(broken);
			Assert.Equal(ResponseStatus.Error, r.Status);
			Assert.Equal("communication error", r.Text);
		}
	}
}
