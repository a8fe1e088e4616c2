/*
 * Sets up log4net from the entry assembly's config, opens a session, runs schema.sql, then inserts
 * an author and its two books in one transaction, reads them back with their children, renames the
 * author, and finally counts rows before and after deleting it. The same SelectStatement built for
 * "ID = 1" serves both reads.
 */
using System;
using System.IO;
using System.Reflection;
using GALRENO.Persistence.QueryObjects;
using log4net;
using log4net.Config;

namespace GALRENO.Persistence.Example
{
	/// <summary>
	/// Writes and reads an author with two books through a PersistenceSession on the database that
	/// App.config names, printing what each step returns; the SQL is logged to the console.
	/// </summary>
	public class Program
	{
		private const string DATABASE_ID = "EXAMPLEDB";

		public static void Main()
		{
			// log4net is configured before the session is created, so that the SQL the session
			// logs reaches the configured appenders.
			XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));

			using (PersistenceSession session = new PersistenceSession(DATABASE_ID))
			{
				session.LogDebugSql = true;
				// The schema file is read from the output folder and runs before any object is
				// written.
				session.ExecuteLiteralSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));

				Author author = new Author();
				author.Id = 1;
				author.Name = "Ursula Le Guin";
				session.BeginTransaction();
				session.InsertObject(author);
				// newBook always sets AuthorId to 1, so both books belong to the author inserted
				// just above.
				session.InsertObjects(new object[] { newBook(1, "The Dispossessed"), newBook(2, "A Wizard of Earthsea") });
				session.CommitTransaction();
				Console.WriteLine("Inserted author 1 with two books; U_VERSION is " + author.U_VERSION);

				SelectStatement byId = SelectStatementBuilder.BuildStatementWithWhereSql(typeof(Author), "ID = 1");
				Author read = (Author)session.RetrieveObjectWithChildren(byId, typeof(Author));
				Console.WriteLine("Read back: " + read.Name + ", U_VERSION " + read.U_VERSION + ", books: "
					+ read.Books[0].Title + "; " + read.Books[1].Title);

				read.Name = "Ursula K. Le Guin";
				session.BeginTransaction();
				session.UpdateObject(read);
				session.CommitTransaction();
				// This read is without children; only Name and U_VERSION are printed after it.
				read = (Author)session.RetrieveObject(byId, typeof(Author));
				Console.WriteLine("Updated: " + read.Name + ", U_VERSION " + read.U_VERSION);

				// countRows issues two SELECT COUNT statements, one for authors and one for books.
				Console.WriteLine("Counted: " + countRows(session));

				session.DeleteObject(read);
				Console.WriteLine("Deleted with its books: " + countRows(session));
			}
		}

		private static Book newBook(int iId, string strTitle)
		{
			Book book = new Book();
			book.Id = iId;
			book.AuthorId = 1;
			book.Title = strTitle;
			return book;
		}

		private static string countRows(PersistenceSession session)
		{
			return session.SelectCount(SelectStatementBuilder.BuildSelectCountStatement(typeof(Author))) + " author(s), "
				+ session.SelectCount(SelectStatementBuilder.BuildSelectCountStatement(typeof(Book))) + " book(s)";
		}
	}
}
