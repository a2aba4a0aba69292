/*
 * Declares a nested delegate type for callbacks that pass a filename and an integer progress
 * value.
 */
using System;
using CustomerInformationLib;
using CompoundDocumentAccess;

namespace CompoundDocumentExport
{
	public class Global
	{
		public Global()
		{
		}

		public delegate void FileAddingDelegate(string Filename, int Progress);

	}

}
