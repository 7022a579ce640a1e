/*
 * Sorts an in-memory list by a property path given as a string and binds the sorted copy to the
 * list view. Both OrderBy overloads sort through ApplyOrder, then set DataSource and call
 * DataBind. One takes the direction as an argument; the other flips it on each call using an
 * "order" attribute on a LinkButton found inside the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Linq.Expressions;
using System.Reflection;
using System.Web.UI;

namespace PortalCurriculo.Util.CustomControls {
    public class ListView : System.Web.UI.WebControls.ListView {
        public enum Order {
            Ascending,
            Descending
        }

        /// <summary>
        /// The attribute holds the direction that was last applied, and the next call reverses it.
        /// When the attribute is absent it starts as "asc", so the first call sorts descending, the
        /// second ascending, and so on.
        /// </summary>
        public void OrderBy<T>(List<T> items, string linkButtonName, string columnToOrder) {
            LinkButton linkButton = (LinkButton)this.FindControl(linkButtonName);
            if (linkButton.Attributes["order"] == null)
                linkButton.Attributes.Add("order", "asc");

            if (linkButton.Attributes["order"] == "desc") {
                linkButton.Attributes["order"] = "asc";
                items = ApplyOrder(items.AsQueryable(), columnToOrder, "OrderBy").ToList();
            } else {
                linkButton.Attributes["order"] = "desc";
                items = ApplyOrder(items.AsQueryable(), columnToOrder, "OrderByDescending").ToList();
            }

            this.DataSource = items;
            this.DataBind();
        }

        public void OrderBy<T>(List<T> items, Order order, string columnToOrder) {
            items = ApplyOrder(items.AsQueryable(), columnToOrder, order == Order.Descending ? "OrderByDescending" : "OrderBy").ToList();
            this.DataSource = items;
            this.DataBind();
        }

        /// <summary>
        /// Builds the lambda x =&gt; x.A.B for a dotted path such as "A.B" by stepping through each
        /// property's type. It then calls the Queryable method named by methodName, with T and the
        /// final property type as generic arguments.
        /// </summary>
        private static IOrderedQueryable<T> ApplyOrder<T>(IQueryable<T> source, string property, string methodName) {
            string[] props = property.Split('.');
            Type type = typeof(T);
            ParameterExpression arg = Expression.Parameter(type, "x");
            Expression expr = arg;

            foreach (string prop in props) {
                PropertyInfo pi = type.GetProperty(prop);
                expr = Expression.Property(expr, pi);
                type = pi.PropertyType;
            }

            Type delegateType = typeof(Func<,>).MakeGenericType(typeof(T), type);
            LambdaExpression lambda = Expression.Lambda(delegateType, expr, arg);

            // Only the overload taking a source and a key selector has exactly two parameters, so
            // Single skips the overload that also takes a comparer.
            object result =
                typeof(Queryable).GetMethods().Single(method => method.Name == methodName && method.IsGenericMethodDefinition && method.GetGenericArguments().Length == 2 && method.GetParameters().Length == 2)
                .MakeGenericMethod(typeof(T), type)
                .Invoke(null, new object[] { source, lambda });
            return (IOrderedQueryable<T>)result;
        }
    }
}
