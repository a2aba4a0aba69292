namespace CustomerInformationLib {
	
	/// <summary>
	/// Type of the customer member addition.
	/// </summary>
	[System.SerializableAttribute()]
	public enum CustomerMemberAdditionType {
		/// <summary>
		/// Underlying values follow declaration order, 0 to 4; reordering changes stored numbers.
		/// </summary>
		email,
		phone,
		mobile,
		fax,
		internet
	}
}
