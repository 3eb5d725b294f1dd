/*
 * Binds an action parameter declared as the abstract SOAP envelope by handing the work to a
 * prebuilt body binder for the concrete SOAP 1.1 or 1.2 envelope. The version comes from the
 * SOAPControllerAttribute on the endpoint. The provider supplies the dictionary of type, metadata
 * and binder. The inner binding result and a validation entry are then copied back to the outer
 * context.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using QlmWebService;
using SOAP.Model;
using SOAP.Mvc.Filters;
using System.Reflection;

public class SOAPRequestEnvelopeModelBinder : IModelBinder
{
    /// <summary>
    /// Looked up once in the static constructor. It is null if DefaultModelMetadata has no private
    /// instance field of that name, and the bind step checks for that before using it.
    /// </summary>
    protected static FieldInfo isRequiredFieldInfo;
    /// <summary>
    /// Keyed by concrete envelope type, and each entry pairs that type's metadata with its body
    /// binder. Indexing with a missing type throws KeyNotFoundException.
    /// </summary>
    protected Dictionary<Type, (ModelMetadata, IModelBinder)> _binders;

    static SOAPRequestEnvelopeModelBinder()
    {
        isRequiredFieldInfo = typeof(DefaultModelMetadata).GetField("_isRequired", BindingFlags.NonPublic | BindingFlags.Instance);
    }

    public SOAPRequestEnvelopeModelBinder(Dictionary<Type, (ModelMetadata, IModelBinder)> binders)
    {
        _binders = binders;
    }

    public async Task BindModelAsync(ModelBindingContext bindingContext)
    {
        ModelMetadata metadata = null;
        ModelBindingContext newBindingContext = null;

        try
        {
            // Without this attribute the envelope version is unknown, so binding fails instead of
            // guessing.
            var soapController = bindingContext.ActionContext.ActionDescriptor.EndpointMetadata.OfType<SOAPControllerAttribute>().FirstOrDefault();

            if (soapController == null)
            {
                bindingContext.Result = ModelBindingResult.Failed();
                return;
            }

            // Any version other than v1_1 selects the 1.2 envelope.
            var envelopeType = soapController.SOAPVersion == SOAPVersion.v1_1 ? typeof(SOAP1_1RequestEnvelope) : typeof(SOAP1_2RequestEnvelope);

            var binder = _binders[envelopeType].Item2;

            metadata = _binders[envelopeType].Item1;

            // The outer context carries metadata for the declared parameter type. This new context
            // uses the concrete type's metadata under the same model name, so the inner binder
            // reads the right shape.
            newBindingContext = DefaultModelBindingContext.CreateBindingContext(
                        bindingContext.ActionContext,
                        bindingContext.ValueProvider,
                        metadata,
                        bindingInfo: null,
                        bindingContext.ModelName);

            await binder.BindModelAsync(newBindingContext);

            // If nothing was bound and the parameter is required, the private required flag on its
            // metadata is set to false by reflection. This only happens when the endpoint carries
            // PayloadRequiredAttribute.
            if (!(newBindingContext.Result.IsModelSet && newBindingContext.Result.Model != null) && bindingContext.ModelMetadata.IsRequired)
            {
                var models = bindingContext.ActionContext.ActionDescriptor.EndpointMetadata.OfType<PayloadRequiredAttribute>().FirstOrDefault();

                if (models != null)
                {
                    var fieldInfo = isRequiredFieldInfo;

                    if (fieldInfo != null)
                    {
                        fieldInfo.SetValue(bindingContext.ModelMetadata, false);
                    }
                }
            }

            // The outer result mirrors the inner one, including a failed result.
            bindingContext.Result = newBindingContext.Result;

            // Registering the concrete metadata makes validation walk the model as the concrete
            // envelope type, not the declared base type.
            if (newBindingContext.Result.IsModelSet && newBindingContext.Result.Model != null)
            {
                bindingContext.ValidationState.Add(
                        newBindingContext.Result.Model,
                        new ValidationStateEntry()
                        {
                            Metadata = metadata,
                        });
            }
            
        }
        finally
        {
            metadata = null;
            newBindingContext = null;
        }

    }
}
