/*
 * Holds the fuzzy cases of one fuzzy id and answers which module a given condition key selects.
 */
using System.Collections.Generic;
using System.Text;

namespace Evdebex.AI.Fuzzy
{
	public class AiFuzzyTable
	{
		protected List<AiFuzzyCase> cases = new List<AiFuzzyCase>();
		protected Dictionary<string, AiModuleType> moduleByCases = new Dictionary<string, AiModuleType>();

		public void Add(AiFuzzyCase c)
		{
			cases.Add(c);
			// The map keeps the last module for a repeated key, while the list keeps every case.
			moduleByCases[c.ToString()] = c.Module;
		}

		public AiModuleType GetModule(string strCases)
		{
			AiModuleType ret = AiModuleType.Invalid;
			moduleByCases.TryGetValue(strCases, out ret);

			return ret;
		}

		/// <summary>
		/// Static, so one builder is reused by every table and every ToString call.
		/// </summary>
		private static StringBuilder sb = new StringBuilder();
		public override string ToString()
		{
			sb.Remove(0, sb.Length);

			for (int i = 0; i < cases.Count; ++i)
			{
				sb.AppendLine(cases[i].ToString());
			}

			return sb.ToString();
		}
	}
}
