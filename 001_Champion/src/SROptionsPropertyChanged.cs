	/// <summary>
	/// Callback signature that reports a sender object and the name of the changed property.
	/// </summary>
	public delegate void SROptionsPropertyChanged(object sender, string propertyName);
