/*
 * One row of the facial expression table: a main animation name, a play chance, a speed, and two
 * weighted facial clip names. The array properties pair name N with weight N and are built on
 * first access, so they do not reflect later changes to the fields.
 */
using System.Xml.Serialization;

public class FacialExpressionData
{
	[XmlAttribute("MainAnim")]
	public string mainAnimName;

	[XmlAttribute("FacialAnimSpeed")]
	public float facialAnimSpeed;

	[XmlAttribute("PlayChance")]
	public float playChance;

	[XmlAttribute("FacialAnimName1")]
	public string _FacialAnimName1;

	[XmlAttribute("FacialAnimWeight1")]
	public float _FacialAnimWeight1;

	[XmlAttribute("FacialAnimName2")]
	public string _FacialAnimName2;

	[XmlAttribute("FacialAnimWeight2")]
	public float _FacialAnimWeight2;

	private string[] _FacialAnimNames;

	private float[] _FacialAnimWeights;

	[XmlIgnore]
	public string[] facialAnimNames
	{
		get
		{
			if (_FacialAnimNames == null)
			{
				_FacialAnimNames = new string[2] { _FacialAnimName1, _FacialAnimName2 };
			}
			return _FacialAnimNames;
		}
	}

	[XmlIgnore]
	public float[] facialAnimWeights
	{
		get
		{
			if (_FacialAnimWeights == null)
			{
				_FacialAnimWeights = new float[2] { _FacialAnimWeight1, _FacialAnimWeight2 };
			}
			return _FacialAnimWeights;
		}
	}
}
