using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace SOAP.Mvc.ModelBinding
{
    /// <summary>
    /// Binds enum parameters (and nullable ones) by name, case-insensitively, or by number. A value that names no
    /// member of the enum binds to the enum's default (null for a nullable enum) instead of failing the request.
    /// </summary>
    public class SafeEnumModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            var modelType = context.Metadata.ModelType;
            var enumType = Nullable.GetUnderlyingType(modelType) ?? modelType;
            return enumType.IsEnum ? new SafeEnumModelBinder(enumType, enumType != modelType) : null;
        }

        private sealed class SafeEnumModelBinder : IModelBinder
        {
            private readonly Type _enumType;
            private readonly bool _nullable;

            public SafeEnumModelBinder(Type enumType, bool nullable)
            {
                _enumType = enumType;
                _nullable = nullable;
            }

            public Task BindModelAsync(ModelBindingContext bindingContext)
            {
                var value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
                if (value == ValueProviderResult.None)
                    return Task.CompletedTask;

                bindingContext.ModelState.SetModelValue(bindingContext.ModelName, value);
                var text = value.FirstValue?.Trim();
                object fallback = _nullable ? null : Activator.CreateInstance(_enumType);
                if (!string.IsNullOrEmpty(text) && Enum.TryParse(_enumType, text, true, out var parsed)
                    && (Enum.IsDefined(_enumType, parsed) || _enumType.IsDefined(typeof(FlagsAttribute), false)))
                    bindingContext.Result = ModelBindingResult.Success(parsed);
                else
                    bindingContext.Result = ModelBindingResult.Success(fallback);
                return Task.CompletedTask;
            }
        }
    }
}
