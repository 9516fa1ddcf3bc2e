// Stand-in for the maker's Zenrolor.Maths formula library, which cannot be had: the function
// list and "Name(parameters)" formulas that Zenrolor.Equips calls, with two functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrolor.Maths
{
    public interface IMath
    {
        string Caption { get; }

        /// <summary>Computes the function on the words read and the formula's parameters.</summary>
        object Execute(object[] words, string[] parameters);
    }

    public class Factory
    {
        private static Factory _this;
        public static Factory Instance
        {
            get { return _this ?? (_this = new Factory()); }
        }

        private Factory()
        {
            AllMaths = new Dictionary<string, IMath>();
            foreach (Type type in typeof(IMath).Assembly.GetTypes())
            {
                if (typeof(IMath).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    AllMaths.Add(type.Name, (IMath)Activator.CreateInstance(type));
            }
        }

        public Dictionary<string, IMath> AllMaths { get; private set; }

        public string GetMethodName(string method)
        {
            int open = method.IndexOf('(');
            return (open < 0 ? method : method.Substring(0, open)).Trim();
        }

        public string GetMethodParameter(string method)
        {
            int open = method.IndexOf('(');
            int close = method.LastIndexOf(')');
            return open < 0 || close < open ? string.Empty : method.Substring(open + 1, close - open - 1).Trim();
        }

        public string[] GetParameters(string parameter)
        {
            return parameter.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        }

        public object Execute(string method, object[] words)
        {
            IMath math;
            if (!AllMaths.TryGetValue(GetMethodName(method), out math))
                throw new KeyNotFoundException("Unknown function: " + method);
            return math.Execute(words, GetParameters(GetMethodParameter(method)));
        }
    }

    /// <summary>The sum of the words.</summary>
    public class Sum : IMath
    {
        public string Caption
        {
            get { return "求和：各字之和"; }
        }

        public object Execute(object[] words, string[] parameters)
        {
            return words.Sum(w => Convert.ToDouble(w, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The first word times the number given as parameter.</summary>
    public class Times : IMath
    {
        public string Caption
        {
            get { return "倍数：首字乘以参数"; }
        }

        public object Execute(object[] words, string[] parameters)
        {
            return Convert.ToDouble(words[0], CultureInfo.InvariantCulture) * double.Parse(parameters[0], CultureInfo.InvariantCulture);
        }
    }
}
