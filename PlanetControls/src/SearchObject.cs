namespace plnMembersearch
{
	/// <summary>
	/// What the user typed into the member search (ucSearch); ucSearchGrid.init_Search looks for
	/// members whose fields begin with each value that is not empty.
	/// </summary>
	public class SearchObject
	{
		public string Surname = "";
		public string FirstName = "";
		public string Company = "";
		public string Email = "";
	}
}
