using System;
using System.Data.SqlClient;

namespace CustomerInformationLib
{
	/// <summary>
	/// Model class CISStock to handle stocks
	/// </summary>
	[Serializable()]
	public class CISStock
	{
		public CISStock()
		{

		}
	}

    [Serializable()]
    public class CISStockCollection
	{
		public CISStockCollection()
		{

		}

	}
    
}
