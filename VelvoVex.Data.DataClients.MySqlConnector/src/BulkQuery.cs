using VelvoVex.Data.DataClients.Models;
using VelvoVex.Data.DataClients.Interface;
using System.Text;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Builds a query from a header and a list of items and executes it,
/// optionally in several parts split by capacity or by item count.
/// </summary>
public class BulkQuery
{
    #region members 

    private BulkQueryType _queryType;
    private BulkQueryWhereClauseType _whereClauseType;

    private ISql _sql;
    private string _header;
    private string _footer;

    private bool _splitByCapacity;
    private int _maxCapacity;
    private bool _splitByItems;
    private int _maxItems;

    /// <summary>
    /// Count of items added since the last execution. Zero selects the opening separator, and it
    /// makes Execute send nothing.
    /// </summary>
    private int _items;

    #endregion

    #region statics 

    /// <summary>
    /// The builder starts at 8 KB. When splitting by capacity, a batch is flushed before the
    /// builder would have to grow to 256 KB.
    /// </summary>
    private static readonly int _defaultInitialCapacity = 8 * 1024,
                                _defaultSplitCapacity = 256 * 1024;

    /// <summary>
    /// Returns no rows, so ExecuteReader can hand back a reader even when no items were added.
    /// </summary>
    private static readonly string _emptyReaderSql = "SELECT 0 FROM dual WHERE FALSE";

    #endregion

    #region constructors 

    /// <summary>
    /// Constructor.
    /// Size to 8K; use default max capacity.
    /// </summary>
    public BulkQuery
    (
        BulkQueryType queryType,
        BulkQueryWhereClauseType whereClauseType,
        ISql sql,
        string header,
        bool splitByCapacity
    ) :
        this(queryType, whereClauseType, sql, header, null, _defaultInitialCapacity, splitByCapacity)
    { }

    /// <summary>
    /// Constructor
    /// Size to 8K; use default max capacity.
    /// </summary>
    public BulkQuery
    (
        BulkQueryType queryType,
        BulkQueryWhereClauseType whereClauseType,
        ISql sql,
        string header,
        string footer,
        bool splitByCapacity
    ) :
        this(queryType, whereClauseType, sql, header, footer, _defaultInitialCapacity, splitByCapacity)
    { }

    /// <summary>
    /// Constructor.
    /// Use supplied initial size; use default max capacity.
    /// </summary>
    public BulkQuery
    (
        BulkQueryType queryType,
        BulkQueryWhereClauseType whereClauseType,
        ISql sql,
        string header,
        int initialCapacity,
        bool splitByCapacity
    ) :
        this(queryType, whereClauseType, sql, header, null, initialCapacity, splitByCapacity)
    { }

    /// <summary>
    /// Constructor.
    /// Use supplied footer and initial size; use default max capacity.
    /// </summary>
    public BulkQuery 
    (
        BulkQueryType queryType, 
        BulkQueryWhereClauseType whereClauseType, 
        ISql sql, 
        string header,
        string footer,
        int initialCapacity,
        bool splitByCapacity
    )
    {
        _queryType = queryType;
        _whereClauseType = whereClauseType;
        _sql = sql;
        _header = header;
        _footer = footer;

        // A reader query runs once and returns a single reader, so it can never be split into
        // several statements.
        if (queryType == BulkQueryType.ExecuteReader)
        {
            if (splitByCapacity)
            {
                throw new Exception("It is not appropriate to split a query that returns a reader.");
            }
            else
            {
                _splitByCapacity = false;
            }
        }
        else
        {
            _splitByCapacity = splitByCapacity;
        }
        
        // A zero maximum is never compared, because every capacity test is guarded by
        // _splitByCapacity.
        _maxCapacity = _splitByCapacity ? _defaultSplitCapacity : 0;

        _splitByItems = false;
        // Each batch starts from the header; Execute resets the builder to it again.
        _query = new StringBuilder(_header, initialCapacity);

        _items = 0;
    }

    #endregion

    #region public methods 

    /// <summary>
    /// Enable or disable splitting by capacity using default max capacity.
    /// </summary>
    public void SetSplitByCapacity(bool splitByCapacity)
    {
        if (splitByCapacity)
        {
            if (_queryType == BulkQueryType.ExecuteReader)
            {
                throw new Exception("It is not appropriate to split a query that returns a reader.");
            }

            SetSplitByCapacity(true, _defaultSplitCapacity);
        }
        else
        {
            SetSplitByCapacity(false, 0);
        }
    }

    /// <summary>
    /// Enable or disable splitting by capacity using supplied max capacity.
    /// </summary>
    public void SetSplitByCapacity(bool splitByCapacity, int maxCapacity)
    {
        if (splitByCapacity && _queryType == BulkQueryType.ExecuteReader)
        {
            throw new Exception("It is not appropriate to split a query that returns a reader.");
        }

        _splitByCapacity = splitByCapacity;
        _maxCapacity = maxCapacity;
    }

    /// <summary>
    /// Disable splitting by items; enabling it requires the max items argument. 
    /// </summary>
    public void SetSplitByItems(bool splitByItems)
    {
        // Only disabling is allowed here, because enabling needs a maximum item count.
        if (splitByItems)
        {
            throw new Exception("If splitting by items, the maximum items argument must be supplied.");
        }

        SetSplitByItems(false, 0);
    }

    /// <summary>
    /// Enable or disable splitting by items using supplied max items. 
    /// </summary>
    public void SetSplitByItems(bool splitByItems, int maxItems)
    {
        if ((_queryType == BulkQueryType.ExecuteReader) & splitByItems)
        {
            throw new Exception("It is not appropriate to split a query that returns a reader.");
        }
        
        _splitByItems = splitByItems;
        _maxItems = maxItems;
    }

    /// <summary>
    /// Adds the specified items to the bulk query and, if applicable, executes it.
    /// </summary>
    public void Add(List<string> items)
    {
        Add(items, false);
    }

    /// <summary>
    /// Adds the specified items to the bulk query and optionally executes it.
    /// </summary>
    public void Add(List<string> items, bool forceExecute)
    {
        if ((_queryType == BulkQueryType.ExecuteReader) & forceExecute)
        {
            throw new Exception("The forceExecute parameter is not appropriate for a query that returns a reader.");
        }

        // A null list adds nothing, but forceExecute still sends any pending items.
        if (items != null)
        {
            foreach (string item in items)
            {
                Add(item, false);
            }
        }

        if (forceExecute)
        {
            Execute();
        }
    }

    /// <summary>
    /// Adds the specified item to the bulk query and, if applicable, executes it.
    /// </summary>
    public void Add(string item)
    {
        Add(item, false);
    }

    /// <summary>
    /// Adds the specified item to the bulk query and optionally executes it.
    /// </summary>
    public void Add(string item, bool forceExecute)
    {
        if (forceExecute && _queryType == BulkQueryType.ExecuteReader)
        {
            throw new Exception("The forceExecute parameter is not appropriate for a query that returns a reader.");
        }

        // Split if applicable
        switch (_whereClauseType)
        {
            case BulkQueryWhereClauseType.ListOfValueSets:
                // Flushes the pending batch before appending when the next doubling of the builder
                // would reach the maximum. For example, with a 128 KB capacity and a 256 KB
                // maximum, an item that would not fit flushes first, while at 64 KB the builder is
                // left to grow. _items > 0 ensures an oversized single item is still sent rather
                // than a bare header. The 3 covers the comma and the two parentheses, and the
                // footer is counted with a separating space.
                if (_queryType != BulkQueryType.ExecuteReader &&
                   ((_splitByCapacity &&
                       _items > 0 &&
                       (_query.Length + (_footer == null ? 0 : _footer.Length + 1) + 3 + item.Length >= _query.Capacity && _query.Capacity * 2 >= _maxCapacity)
                    ) ||
                    (_splitByItems && _items >= _maxItems))
                   )
                {
                    Execute();
                }
                // Gives header + " (a)" + ",(b)".
                _query.Append(_items > 0 ? ',' : ' ');
                _query.Append("(" + item + ")");
                _items++;
                break;

            case BulkQueryWhereClauseType.InList:
                // The 2 covers the separator and the closing parenthesis that Execute appends.
                if (_queryType != BulkQueryType.ExecuteReader &&
                   ((_splitByCapacity &&
                       _items > 0 &&
                       (_query.Length + (_footer == null ? 0 : _footer.Length + 1) + 2 + item.Length >= _query.Capacity && _query.Capacity * 2 >= _maxCapacity)
                    ) ||
                    (_splitByItems && _items >= _maxItems))
                   )
                {
                    Execute();
                }
                // The list is opened with " (" and closed only when executing, e.g. header + "
                // (1,2,3" + ")".
                _query.Append(_items > 0 ? "," : " (");
                _query.Append(item);
                _items++;
                break;

            case BulkQueryWhereClauseType.UnionAllSubqueries:
                // The 13 is the 11 characters of " UNION ALL " plus the two parentheses.
                if (_queryType != BulkQueryType.ExecuteReader &&
                   ((_splitByCapacity &&
                       _items > 0 &&
                       (_query.Length + (_footer == null ? 0 : _footer.Length + 1) + 13 + item.Length >= _query.Capacity && _query.Capacity * 2 >= _maxCapacity)
                    ) ||
                    (_splitByItems && _items >= _maxItems))
                   )
                {
                    Execute();
                }
                _query.Append(_items > 0 ? " UNION ALL " : " ");
                _query.Append("(" + item + ")");
                _items++;
                break;

            case BulkQueryWhereClauseType.OrExpressions:
                // The 6 is the 4 characters of " OR " plus the two parentheses.
                if (_queryType != BulkQueryType.ExecuteReader &&
                   ((_splitByCapacity &&
                       _items > 0 &&
                       (_query.Length + (_footer == null ? 0 : _footer.Length + 1) + 6 + item.Length >= _query.Capacity && _query.Capacity * 2 >= _maxCapacity)
                    ) ||
                    (_splitByItems && _items >= _maxItems))
                   )
                {
                    Execute();
                }
                _query.Append(_items > 0 ? " OR " : " ");
                _query.Append("(" + item + ")");
                _items++;
                break;
        } // switch _whereClauseType

        // Execute if applicable
        if (forceExecute)
        {
            Execute();
        }
    }

    /// <summary>
    /// Execute a query that executes a command.
    /// </summary>
    public void Execute()
    {
        if (_queryType == BulkQueryType.ExecuteReader)
        {
            throw new Exception("The Execute() method is not appropriate for a query that returns a reader; use ExecuteReader().");
        }

        // With no pending items nothing is sent, so calling Execute twice in a row runs only one
        // statement.
        if (_items > 0)
        {
            if (_whereClauseType == BulkQueryWhereClauseType.InList)
            {
               _query.Append(')');
            }
            _query.Append(" " + _footer);
            _sql.ExecNon(_query.ToString());

            // The grown capacity is kept so the capacity test continues from the current size for
            // the next batch.
            _query = new StringBuilder(_header, _query.Capacity);
            _items = 0;
        }
    }

    /// <summary>
    /// Execute a query that returns a reader.
    /// </summary>
    public IRtMySqlDataReader ExecuteReader()
    {
        if (_queryType != BulkQueryType.ExecuteReader)
        {
            throw new Exception("The ExecuteReader() method is only appropriate for a query that returns a reader; use Execute().");
        }

        // Without items the empty query runs instead, so callers can always iterate the result.
        if (_items > 0)
        {
            if (_whereClauseType == BulkQueryWhereClauseType.InList)
            {
                _query.Append(')');
            }
            // whereClauseType == BulkQueryWhereClauseType.ListOfValueSets need nothing

            _query.Append(" " + _footer);
            string qry = _query.ToString();

            // The builder is released after the reader is returned, so this instance cannot build
            // another query; a later Add or Query needs a builder and fails.
            _query = null;
            _items = 0;
            return _sql.Exec(qry);
        }

        // If the Execute() is not done by the caller, and there are no items, return just any empty reader
        return _sql.Exec(_emptyReaderSql);

    }

    /// <summary>
    /// The query built so far.
    /// </summary>
    public string Query
    {
        get { return _query.ToString(); }
    }

    /// <summary>
    /// The number of items added since the last execution.
    /// </summary>
    public int Items
    {
        get { return _items; }
    }

    #endregion

    #region private/protected methods 

    /// <summary>
    /// The constructor always replaces this initial value with a builder seeded with the header.
    /// </summary>
    private StringBuilder _query = new StringBuilder();

    #endregion
}
