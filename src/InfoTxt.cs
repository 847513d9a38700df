/*
 * Keeps a text file of key=value lines as a dictionary. The constructor reads the file when it
 * exists, UpdateConf adds or replaces entries, and Save writes them all back.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace BiThemeTool {
	public class InfoTxt {
		private string _path;
		private Dictionary<string, string> _confs;

		public Dictionary<string, string> Confs {
			get { return _confs; }
			set { _confs = value; }
		}

		public InfoTxt(string path) {
			_path = path;
			if (_path != null && File.Exists(_path)) {
				Load();
			}
		}

		//加载文件
		private void Load() {
			// The true argument lets the reader pick the encoding from a byte order mark.
			using (StreamReader sr = new StreamReader(_path, true)) {
				_confs = new Dictionary<string, string>();
				string line = null;
				while (!sr.EndOfStream) {
					line = sr.ReadLine();
					line = line.Trim();
					if (line != null && line != "") {
						string[] parts = line.Split("=".ToCharArray());
						// Only lines with exactly one "=" are kept, so "a=b=c" is skipped. Keys
						// are not trimmed around "=", and a repeated key throws ArgumentException
						// from Add.
						if (parts != null && parts.Length == 2) {
							_confs.Add(parts[0], parts[1]);
						}
					}
				}
			}
		}

		//更新配置信息
		public void UpdateConf(string key, string value) {
			if (_confs == null) {
				_confs = new Dictionary<string, string>();
			}
			if (!_confs.ContainsKey(key)) {
				_confs.Add(key, value);
			} else {
				_confs[key] = value;
			}
		}

		//保存文件
		public bool Save() {
			if (_path == null) return false;
			// Overwrites the whole file in UTF-8; with no settings yet it is left empty.
			using (StreamWriter sw = new StreamWriter(_path, false, System.Text.Encoding.UTF8)) {
				foreach (KeyValuePair<string, string> kv in _confs ?? new Dictionary<string, string>()) {
					sw.WriteLine(kv.Key + "=" + kv.Value);
				}
				sw.Close();
			}
			return true;
		}
	}
}
