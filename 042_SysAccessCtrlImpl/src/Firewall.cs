/*
 * Manages Windows Firewall allow rules for a program by running netsh commands through a hidden
 * cmd.exe process. The constructor picks a platform once: versions below 6.1 use the older "netsh
 * firewall allowedprogram" commands, and later ones use "netsh advfirewall firewall" rules keyed
 * by display name. Each public method only dispatches on that flag. Values pass through SafeValue
 * before being quoted into a command, and existence checks search the captured console text with a
 * regex through Validation. The class is exported for MEF as IFirewall and, as a
 * MarshalByRefObject, can be called across application domains by reference.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using SysAccessCtrl.Interface.Firewall;

namespace SysAccessCtrl.Impl
{
	/// <summary>
	/// 防火墙。
	/// </summary>
	[Export(typeof(IFirewall))]
	public class Firewall : MarshalByRefObject, IFirewall
	{
		/// <summary>
		/// True when the OS version is below 6.1. It is set once in the constructor and read by
		/// every public method.
		/// </summary>
		private bool _isXP;

		public Firewall()
		{
			var ver = System.Environment.OSVersion;
			// Example: 6.0 passes through Minor < 1 and 5.1 through Major < 6, so both give true;
			// 6.1 and 10.0 give false.
			this._isXP = ver.Version.Major <= 6 && (ver.Version.Major < 6 || ver.Version.Minor < 1);
		}

		public bool AddTrust(string fileFullName, string displayName, Directions direction)
		{
			return this._isXP
				   ? this.AddTrust_XP(fileFullName, displayName)
				   : this.AddTrust_Win7Above(fileFullName, displayName, direction);
		}

		/// <summary>
		/// The XP branch deletes by program path and the other deletes by rule name and direction,
		/// matching how each platform's add step identified the program.
		/// </summary>
		public bool RemoveTrust(string fileFullName, string displayName, Directions direction)
		{
			return this._isXP
				   ? this.RemoveTrust_XP(fileFullName)
				   : this.RemoveTrust_Win7Above(displayName, direction);
		}

		public bool ExistsTrust(string fileFullName, string displayName, Directions direction)
		{
			return this._isXP
				   ? this.ExistsTrust_XP(fileFullName, displayName, direction)
				   : this.ExistsTrust_Win7Above(fileFullName, displayName, direction);
		}

		#region Win7及以上版本的系统使用以下方法操作防火墙

		/// <summary>
		/// 添加信任。
		/// 把一个指定的应用程序，标志为信任的应用程序
		/// </summary>
		/// <param name="displayName">名称（name）参数用作规则和相关联的应用程序。自定义名称标识符。</param>
		/// <param name="fileFullName">文件（file）指定程序包括它的路径和文件名的完全限定名。</param>
		/// <param name="direction">指定方向</param>
		/// <returns>总是返回true。</returns>
		private bool AddTrust_Win7Above(string fileFullName, string displayName, Directions direction)
		{
			// Each advfirewall rule holds one direction, so All becomes two rules with the same
			// name, one in and one out.
			if (direction == Directions.All)
			{
				StartCmd(string.Format("netsh advfirewall firewall add rule name=\"{0}\" dir=in action=allow program=\"{1}\"", SafeValue(displayName), SafeValue(fileFullName)));
				StartCmd(string.Format("netsh advfirewall firewall add rule name=\"{0}\" dir=out action=allow program=\"{1}\"", SafeValue(displayName), SafeValue(fileFullName)));
			}
			else
			{
				// The enum value's name is written directly as the dir= text.
				StartCmd(string.Format("netsh advfirewall firewall add rule name=\"{0}\" dir={1} action=allow program=\"{2}\"", SafeValue(displayName), direction, SafeValue(fileFullName)));
			}

			//设置防火墙高级配置规则为阻止流入和允许传出流量。
			//设置为专用配置文件
			StartCmd("netsh advfirewall set privateprofile firewallpolicy blockinbound,allowoutbound");
			//设置为公用配置文件
			StartCmd("netsh advfirewall set publicprofile firewallpolicy blockinbound,allowoutbound");

			return true;
		}

		/// <summary>
		/// 移除信任。
		/// 取消一个指定的应用程序的信任
		/// </summary>
		/// <param name="displayName">名称（name）参数用作规则和相关联的应用程序。自定义名称标识符。</param>
		/// <param name="direction">指定方向</param>
		/// <returns>总是返回true。</returns>
		private bool RemoveTrust_Win7Above(string displayName, Directions direction)
		{
			if (direction == Directions.All)
			{
				// Without dir=, netsh deletes every rule carrying this name, which covers both
				// rules that All created.
				StartCmd(string.Format("netsh advfirewall firewall delete rule name=\"{0}\"", SafeValue(displayName)));
			}
			else
			{
				StartCmd(string.Format("netsh advfirewall firewall delete rule name=\"{0}\" dir={1}", SafeValue(displayName), direction));
			}

			return true;
		}

		/// <summary>
		/// 检查系统中是否存在信任。（仅使用名称检查）
		/// </summary>
		/// <param name="fileFullName">文件（file）指定程序包括它的路径和文件名的完全限定名。</param>
		/// <param name="displayName">
		/// 名称（name）参数用作规则和相关联的应用程序。
		/// 自定义名称标识符。
		/// </param>
		/// <param name="direction">指定方向</param>
		/// <returns>如存在信任返回true，否则返回false。</returns>
		private bool ExistsTrust_Win7Above(string fileFullName, string displayName, Directions direction)
		{
			if (direction == Directions.All)
			{
				string value = StartCmd(string.Format("netsh advfirewall firewall show rule \"{0}\"", SafeValue(displayName)));
				// cmd echoes the typed command, where the name sits between quotes. The [^"] on
				// each side of the name skips that echo and matches the name in netsh's report.
				// One match puts the name in both group 0 and the outer group, so it counts 2 and
				// meets minCount 2.
				return this.Validation(value.Trim(), string.Format(@"(([^""])\b{0}\b([^""]))", Regex.Escape(displayName ?? string.Empty)), displayName, 2);
			}
			else
			{
				string value = StartCmd(string.Format("netsh advfirewall firewall show rule \"{0}\" dir={1}", SafeValue(displayName), direction));
				// This is the same search with minCount 1, which a single match already exceeds.
				return this.Validation(value.Trim(), string.Format(@"(([^""])\b{0}\b([^""]))", Regex.Escape(displayName ?? string.Empty)), displayName, 1);
			}
		}
		#endregion

		#region Windows XP的系统使用以下方法操作防火墙
		/// <summary>
		/// 添加信任，把一个指定的程序标志为信任的应用程序。
		/// </summary>
		/// <param name="fileFullName">文件（file）指定程序包括它的路径和文件名的完全限定名。</param>
		/// <param name="displayName">名称（name）参数用作规则和相关联的应用程序。自定义名称标识符。</param>
		/// <returns>总是返回true。</returns>
		private bool AddTrust_XP(string fileFullName, string displayName)
		{
			StartCmd(string.Format("netsh firewall add allowedprogram \"{0}\" \"{1}\" enable", SafeValue(fileFullName), SafeValue(displayName)));
			return true;
		}

		/// <summary>
		/// 删除信任，取消一个指定的程序的信任。
		/// </summary>
		/// <param name="fileFullName">文件（file）指定程序包括它的路径和文件名的完全限定名。</param>
		/// <returns>总是返回true。</returns>
		private bool RemoveTrust_XP(string fileFullName)
		{
			StartCmd(string.Format("netsh firewall delete allowedprogram \"{0}\"", SafeValue(fileFullName)));
			return true;
		}

		/// <summary>
		/// 检查系统中是否存在信任。（仅使用名称检查）
		/// </summary>
		/// <param name="fileFullName">文件（file）指定程序包括它的路径和文件名的完全限定名。</param>
		/// <param name="displayName">名称（name）参数用作规则和相关联的应用程序。自定义名称标识符.</param>
		/// <param name="direction">方向.</param>
		/// <returns>如存在信任返回true，否则返回false.</returns>
		private bool ExistsTrust_XP(string fileFullName, string displayName, Directions direction)
		{
			string value = StartCmd("netsh firewall show allowedprogram");
			// The XP listing holds every allowed program, so the name is searched in the whole
			// output. A "/" after the name must also match, and direction is not used.
			return this.Validation(value.Trim(), string.Format(@"(([^""])\b{0}\b([^""])[/]\s?)", Regex.Escape(displayName ?? string.Empty)), displayName, 1);
		}
		#endregion

		#region Common
		private bool Validation(string inputString, string pattern, string displayName, int minCount)
		{
			// 匹配除""之外的文字
			Match match = Regex.Match(inputString, pattern);

			int num = 0;
			// Only the first match is examined. When nothing matches, every group value is empty
			// and contains no non-empty name, so num stays 0 and the result is false.
			foreach (Group group in match.Groups)
			{
				if (group.Value.Contains(displayName))
				{
					num++;
				}
			}

			return num >= minCount;
		}

		/// <summary>
		/// 去除会破坏命令行引号的字符
		/// </summary>
		/// <param name="value">参数值</param>
		private static string SafeValue(string value)
		{
			if (value == null)
			{
				return null;
			}

			// Quotes and line breaks are removed so the value cannot close its surrounding quotes
			// or end the line sent to cmd. Example: a"b becomes ab.
			return value.Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
		}

		/// <summary>
		/// 启动CMD
		/// </summary>
		/// <param name="arguments"></param>
		private static string StartCmd(string arguments)
		{
			// The command text goes to cmd's standard input, not to its command line.
			return StartCommand("cmd.exe", arguments);
		}

		/// <summary>
		/// 启动可执行程序.
		/// </summary>
		/// <param name="fileName">程序名</param>
		/// <param name="arguments">参数</param>
		private static string StartCommand(string fileName, string arguments)
		{
			System.Diagnostics.Process process = new System.Diagnostics.Process();
			System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(fileName)
			{
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true, // 重定向标准错误输出  
				RedirectStandardOutput = true, // 重定向标准输出 
				RedirectStandardInput = true //重定向输入
			};
			process.StartInfo = processStartInfo;
			process.Start();
			//向cmd窗口发送输入信息
			process.StandardInput.WriteLine(arguments + "&exit");

			// Setting AutoFlush to true flushes the line already written, so cmd receives it
			// before ReadToEnd blocks.
			process.StandardInput.AutoFlush = true;

			// ReadToEnd returns only when cmd closes its output, which the appended &exit causes
			// once the command finishes. The returned text includes cmd's echo of the command.
			string output = process.StandardOutput.ReadToEnd();

			//等待程序执行完退出进程
			process.WaitForExit();
			// Close releases the process resources after the exit has been awaited.
			process.Close();

			return output;
		}
		#endregion
	}
}
