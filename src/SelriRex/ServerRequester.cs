using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SelriRex
{
	/// <summary>
	/// One signed form POST to the game's server, polled by a BaseActionTask on TaskManager. The form carries
	/// the fields plus "sign": the MD5 of the field values in ordinal key order, joined with nothing, then the
	/// salt. An answer like {"error":3,"message":"unknown user"} (any status) goes to OnError with its code;
	/// no answer or an HTTP failure goes to OnError with ErrorNetwork; any other answer goes whole to
	/// OnComplete.
	/// </summary>
	public class ServerRequester
	{
		public const int ErrorNetwork = -1;

		public Action<string> OnComplete;
		public Action<string, int> OnError;

		readonly string _url;
		readonly Dictionary<string, string> _fields;
		readonly string _salt;
		WWW _request;

		public ServerRequester(string url, Dictionary<string, string> fields, string salt)
		{
			_url = url;
			_fields = fields ?? new Dictionary<string, string>();
			_salt = salt ?? string.Empty;
		}

		public void StartRequest()
		{
			var form = new WWWForm();
			foreach (var field in _fields)
			{
				form.AddField(field.Key, field.Value ?? string.Empty);
			}
			form.AddField("sign", MakeSign(_fields, _salt));
			_request = new WWW(_url, form);
			BaseActionTask.CreateAndStartTask(IsWaiting, RequestDone);
		}

		/// <summary>
		/// For example {"type":"Register","token":"ab"} with salt "s": "token" sorts before "type", so the
		/// signed text is "abRegisters".
		/// </summary>
		public static string MakeSign(Dictionary<string, string> fields, string salt)
		{
			var keys = new List<string>(fields.Keys);
			keys.Sort(StringComparer.Ordinal);
			var text = new StringBuilder();
			foreach (var key in keys)
			{
				text.Append(fields[key]);
			}
			text.Append(salt);
			return Crypto.Md5Sum(text.ToString());
		}

		bool IsWaiting()
		{
			return !_request.isDone;
		}

		void RequestDone()
		{
			var body = _request.text;
			string message;
			int code;
			if (TryReadError(body, out message, out code))
			{
				Fail(message, code);
				return;
			}
			if (!string.IsNullOrEmpty(_request.error))
			{
				Fail(_request.error, ErrorNetwork);
				return;
			}
			if (OnComplete != null)
			{
				OnComplete(body);
			}
		}

		void Fail(string message, int code)
		{
			if (OnError != null)
			{
				OnError(message, code);
			}
		}

		static bool TryReadError(string body, out string message, out int code)
		{
			message = body;
			code = 0;
			if (string.IsNullOrEmpty(body) || !body.TrimStart().StartsWith("{"))
			{
				return false;
			}
			try
			{
				var answer = JObject.Parse(body);
				var error = answer["error"];
				if (error == null || error.Type != JTokenType.Integer || (int)error == 0)
				{
					return false;
				}
				code = (int)error;
				var text = answer["message"];
				if (text != null && text.Type == JTokenType.String)
				{
					message = (string)text;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
