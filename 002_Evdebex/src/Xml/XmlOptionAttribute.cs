using System;

namespace Evdebex.Xml
{
	/// <summary>
	/// AllowMultiple is set, but CanSkip uses only the first XmlOption found.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class XmlOptionAttribute : Attribute
	{
		public UsingFlags UsingAttr
		{
			get;
			private set;
		}

		/// <summary>
		/// Langauge 테이블 참조할 때 Serialize 제외 -> Xml파일의 데이터를 사용하지 않고 실제 무조건 Language를 참조 ->
		/// 사용하지 않을 경우, 헤당 파일 자동으로 serialize, 다른 값이 설정안되어 있으면 false
		/// </summary>
		public bool IgnoreSerialize;

		/// <summary>
		/// IgnoreSerialize defaults to false when only the flags are given.
		/// </summary>
		public XmlOptionAttribute(UsingFlags usingAttr)
		{
			this.UsingAttr = usingAttr;
			this.IgnoreSerialize = false;
		}

		public XmlOptionAttribute(UsingFlags usingAttr, bool ignoreSerialize)
		{
			this.UsingAttr = usingAttr;
			this.IgnoreSerialize = ignoreSerialize;
		}
	}
}
