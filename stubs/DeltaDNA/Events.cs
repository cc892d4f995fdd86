// Stand-in for the DeltaDNA SDK's event builders: GameEvent, Transaction, Engagement and Product (plain: they keep
// their name and parameters, which DDNA.RecordEvent copies into DDNA.RecordedEvents).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeltaDNA
{
    public class GameEvent
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public string Name { get; private set; }

        public GameEvent(string name)
        {
            Name = name;
        }

        public GameEvent AddParam(string key, object value)
        {
            _parameters[key] = value;
            return this;
        }

        // The parameters as sent, products written out as their tables.
        internal Dictionary<string, object> Snapshot()
        {
            return _parameters.ToDictionary(pair => pair.Key, pair => pair.Value is Product ? ((Product)pair.Value).Table() : pair.Value);
        }
    }

    public class Transaction : GameEvent
    {
        public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base("transaction")
        {
            AddParam("transactionName", name);
            AddParam("transactionType", type);
            AddParam("productsReceived", productsReceived);
            AddParam("productsSpent", productsSpent);
        }

        public Transaction SetProductId(string productId)
        {
            AddParam("productID", productId);
            return this;
        }

        public Transaction SetTransactorId(string transactorId)
        {
            AddParam("transactorID", transactorId);
            return this;
        }

        public Transaction SetServer(string server)
        {
            AddParam("transactionServer", server);
            return this;
        }

        public Transaction SetReceipt(string receipt)
        {
            AddParam("transactionReceipt", receipt);
            return this;
        }

        public Transaction SetReceiptSignature(string signature)
        {
            AddParam("transactionReceiptSignature", signature);
            return this;
        }

        public Transaction SetTransactionId(string transactionId)
        {
            AddParam("transactionID", transactionId);
            return this;
        }
    }

    /// <summary>
    /// In this stub the decision point and parameters are only stored and never read, and there is
    /// no response to read back, unlike the DeltaDNA SDK, where a completed request fills in the
    /// engagement's response for the caller.
    /// </summary>
    public class Engagement
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        private readonly string _decisionPoint;

        public Engagement(string decisionPoint)
        {
            _decisionPoint = decisionPoint;
        }

        public Engagement AddParam(string key, object value)
        {
            _parameters[key] = value;
            return this;
        }
    }

    public class Product
    {
        private Dictionary<string, object> _realCurrency;
        private readonly List<object> _virtualCurrencies = new List<object>();
        private readonly List<object> _items = new List<object>();

        public Product SetRealCurrency(string type, int amount)
        {
            _realCurrency = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            Dictionary<string, object> currency = new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } };
            _virtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrency", currency } });
            return this;
        }

        public Product AddItem(string name, string type, int amount)
        {
            Dictionary<string, object> item = new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } };
            _items.Add(new Dictionary<string, object> { { "item", item } });
            return this;
        }

        /// <summary>The amount in the currency's smallest unit: 0.99 USD is 99, 120 JPY is 120.</summary>
        public static int ConvertCurrency(string code, decimal value)
        {
            int exponent = 2;

            if (new[] { "JPY", "KRW", "CLP", "ISK", "VND", "IDR", "HUF", "TWD", "UGX", "XAF", "XOF", "PYG" }.Contains(code))
            {
                exponent = 0;
            }
            else if (new[] { "BHD", "IQD", "JOD", "KWD", "LYD", "OMR", "TND" }.Contains(code))
            {
                exponent = 3;
            }

            return decimal.ToInt32(decimal.Round(value * (decimal)Math.Pow(10, exponent)));
        }

        internal Dictionary<string, object> Table()
        {
            Dictionary<string, object> table = new Dictionary<string, object>();

            if (_realCurrency != null)
            {
                table["realCurrency"] = new Dictionary<string, object>(_realCurrency);
            }

            if (_virtualCurrencies.Count > 0)
            {
                table["virtualCurrencies"] = new List<object>(_virtualCurrencies);
            }

            if (_items.Count > 0)
            {
                table["items"] = new List<object>(_items);
            }

            return table;
        }
    }
}
