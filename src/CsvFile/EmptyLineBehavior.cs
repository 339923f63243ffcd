namespace CsvFile
{
    /// <summary>
    /// The behavior of the reader when it
    /// encounters empty lines in the input.
    /// </summary>
    public enum EmptyLineBehavior
    {
        /// <summary>
        /// Indicates that the reader should interpret an empty line as a record
        /// in the CSV data that has no columns.  The result is an empty string array.
        /// </summary>
        NoColumns,

        /// <summary>
        /// Indicates that the reader should interpret an empty line as a record
        /// in the CSV data that has a single column that is empty.  The result is an
        /// array with one element that is an empty string.
        /// </summary>
        EmptyColumn,

        /// <summary>
        /// Indicates that the reader should ignore empty
        /// lines.  This is the default behavior of the reader.
        /// </summary>
        Ignore,

        /// <summary>
        /// Indicates that the reader should interpret an empty line as the end
        /// of the CSV input.  Reading from the reader stops as soon as an entirely
        /// empty line is seen, even if there is more data left.
        /// </summary>
        EndOfFile,
    }
}
