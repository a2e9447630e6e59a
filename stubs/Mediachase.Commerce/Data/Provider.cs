// Stand-in for the commerce host library (Mediachase.Data.Provider): data commands, parameters and the data service.
using System;
using System.Collections.Generic;
using System.Data;

namespace Mediachase.Data.Provider
{
    public enum DataParameterType
    {
        Int,
        NVarChar,
        UniqueIdentifier,
        Uniqueidentifier
    }

    public class DataParameter
    {
        public DataParameter(string name, object value, DataParameterType dataType)
            : this(name, value, dataType, 0)
        {
        }

        public DataParameter(string name, object value, DataParameterType dataType, int size)
        {
            Name = name;
            Value = value;
            DataType = dataType;
            Size = size;
        }

        public string Name { get; set; }
        public object Value { get; set; }
        public DataParameterType DataType { get; set; }
        public int Size { get; set; }
    }

    public class DataParameters : List<DataParameter>
    {
    }

    public class DataCommand
    {
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public string ConnectionString { get; set; }
        public DataSet DataSet { get; set; }
        public DataParameters Parameters { get; set; }
    }

    public class DataResult
    {
        public DataSet DataSet { get; set; }
    }

    public static class DataService
    {
        public static void ExecuteNonExec(DataCommand command)
        {
            throw new NotImplementedException();
        }

        public static DataResult LoadDataSet(DataCommand command)
        {
            throw new NotImplementedException();
        }

        public static DataTable LoadTable(DataCommand command)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Groups data commands; disposing without Complete rolls the work back.</summary>
    public class TransactionScope : IDisposable
    {
        public TransactionScope()
        {
            throw new NotImplementedException();
        }

        public void Complete()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
