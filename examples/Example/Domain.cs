namespace GALRENO.Persistence.Example
{
	/// <summary>
	/// An author (table AUTHORS) and the books written (BOOKS), deleted with the author.
	/// </summary>
	public class Author
	{
		public int Id;
		public string Name;
		public string U_VERSION;
		public Book[] Books;
	}

	public class Book
	{
		public int Id;
		public int AuthorId;
		public string Title;
	}
}
