/*
 * Parses material requirement strings into pairs of ID and count.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Evdebex.GameItem
{
  public class UpgradeMaterialData
	{
    /// <summary>
    /// Each match is digits, a colon, digits and an optional semicolon. Text between matches is
    /// skipped, and a minus sign is never part of a match.
    /// </summary>
    private static readonly string pattern = @"(\d+):(\d+);?";
    private static Regex regex = new Regex(pattern);

    public int MaterialId;
    public int Count;

    public override string ToString()
    {
      return string.Format("Material ID: {0} / Count: {1}", MaterialId, Count);
    }

    /// <summary>
    /// String을 파싱하여 UpgradeMaterialData List로 리턴한다.
    /// </summary>
    /// <param name="input">"{재료 타입 ID}:{재료 타입 개수};{재료 타입 ID}:{재료 타입 개수}..." 형식의 String</param>
    public static List<UpgradeMaterialData> Parse(string input)
    {
      List<UpgradeMaterialData> result = null;

      if (!string.IsNullOrEmpty(input))
      {
        // "101:3;205:1" gives two entries, (101, 3) and (205, 1). Null or empty input, or text
        // with no match, returns null rather than an empty list.
        MatchCollection matches = regex.Matches(input);
			
        if (matches != null && matches.Count > 0)
        {
          result = new List<UpgradeMaterialData>();

          foreach (Match match in matches)
          {
            UpgradeMaterialData data = new UpgradeMaterialData();

            // A number too large for int fails TryParse and leaves that field at 0.
            int.TryParse(match.Groups[1].Value, out data.MaterialId);
            int.TryParse(match.Groups[2].Value, out data.Count);

            result.Add(data);
          }
        }
      }

      return result;
    }
  }
}
