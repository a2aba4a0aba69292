// Stand-in for System.Data.OleDb, which Mono does not implement ("OleDb is not implemented"):
// the classes TextOnDemand uses, compiled into it (its own types win over System.Data's, CS0436).
// Each command goes on to System.Data.SqlClient: the connection string loses its Provider=, and
// the positional ? parameters become @p0, @p1, ... bound in their order.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal readonly SqlConnection Inner;

		public OleDbConnection( string connectionString )
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			builder.Remove( "Provider" );
			Inner = new SqlConnection( builder.ConnectionString );
		}

		public void Open()
		{
			Inner.Open();
		}

		public void Close()
		{
			Inner.Close();
		}
	}

	public class OleDbParameterCollection
	{
		internal readonly List<object> Values = new List<object>();

		/// <summary>OLE DB binds by position: the name is not used.</summary>
		public void AddWithValue( string parameterName, object value )
		{
			Values.Add( value );
		}
	}

	public class OleDbCommand
	{
		private readonly string commandText;

		public OleDbCommand( string commandText, OleDbConnection connection )
		{
			this.commandText = commandText;
			Connection = connection;
		}

		public OleDbConnection Connection { get; }
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

		/// <summary>The SqlClient command: each ? outside a quoted text is the next parameter.</summary>
		internal SqlCommand ToSql()
		{
			StringBuilder text = new StringBuilder();
			bool quoted = false;
			int next = 0;
			foreach ( char c in commandText )
			{
				if ( c == '\'' )
					quoted = !quoted;
				if ( c == '?' && !quoted )
					text.Append( "@p" + next++ );
				else
					text.Append( c );
			}
			SqlCommand command = new SqlCommand( text.ToString(), Connection.Inner );
			for ( int i = 0; i < Parameters.Values.Count; i++ )
				command.Parameters.AddWithValue( "@p" + i, Parameters.Values[i] ?? DBNull.Value );
			return command;
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader( ToSql().ExecuteReader() );
		}

		public int ExecuteNonQuery()
		{
			return ToSql().ExecuteNonQuery();
		}
	}

	public class OleDbDataReader
	{
		private readonly SqlDataReader inner;

		internal OleDbDataReader( SqlDataReader inner )
		{
			this.inner = inner;
		}

		public bool HasRows
		{
			get { return inner.HasRows; }
		}

		public object this[string name]
		{
			get { return inner[name]; }
		}

		public bool Read()
		{
			return inner.Read();
		}
	}

	public class OleDbDataAdapter
	{
		private readonly OleDbCommand selectCommand;

		public OleDbDataAdapter( OleDbCommand selectCommand )
		{
			this.selectCommand = selectCommand;
		}

		/// <summary>Opens and closes the connection itself, as a DataAdapter does.</summary>
		public int Fill( DataSet dataSet )
		{
			return new SqlDataAdapter( selectCommand.ToSql() ).Fill( dataSet );
		}
	}
}
