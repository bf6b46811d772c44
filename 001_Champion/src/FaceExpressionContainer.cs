/*
 * Holds the XML-serialized facial expression table read from the FacialExpressionTable file. Load
 * passes useWWW as true outside play mode or in a local build.
 */
using Evdebex.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("FacialExpressionTable")]
public class FaceExpressionContainer : XmlContainer<FaceExpressionContainer>
{
	[XmlIgnore]
	public static readonly string XmlFileName = "FacialExpressionTable";

	[XmlArray("FacialExpressions")]
	[XmlArrayItem("Data", typeof(FacialExpressionData))]
	public List<FacialExpressionData> facialExpressions { get; set; }

	public static FaceExpressionContainer Load()
	{
		bool useWWW = !UnityEngine.Application.isPlaying || ContainerLoader.isLocalBuild;
		return Load(XmlFileName, useWWW);
	}
}
