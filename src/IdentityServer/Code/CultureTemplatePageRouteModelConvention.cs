using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace IdentityServer.Code
{
    public class CultureTemplatePageRouteModelConvention : IPageRouteModelConvention
    {
        public void Apply(PageRouteModel model)
        {
            // Count is read once because the loop adds selectors. Reading it each pass would also
            // visit the new ones and never stop.
            var selectorCount = model.Selectors.Count;
            for (var i = 0; i < selectorCount; i++)
            {
                var selector = model.Selectors[i];

                model.Selectors.Add(new SelectorModel
                {
                    AttributeRouteModel = new AttributeRouteModel
                    {
                        Order = -1,
                        // Only a culture-shaped segment (de, de-CH) is taken; a bare {culture?} on the
                        // Index page ("") with Order -1 also caught /Error, /Feedback and every other
                        // one-segment path.
                        Template = AttributeRouteModel.CombineTemplates("{culture:regex(^[a-z]{{2}}(-[a-z]{{2}})*$)?}", selector.AttributeRouteModel.Template)
                    }
                });
            }
        }
    }
}
