/*
 * Binds a SOAPRequestBody action parameter by reading the whole SOAP envelope from the request
 * body and passing on only its Body. The action's SOAPControllerAttribute picks the envelope type:
 * SOAP 1.1 or SOAP 1.2. The matching binder, prepared by SoapRequestBodyBinderProvider, does the
 * actual body read. The unwrapped Body is then registered for validation under SOAPRequestBody
 * metadata.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using QlmWebService;
using SOAP.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

/// <summary>
/// Custom BodyModelBinder for SOAP requests that automatically determines the correct
/// SOAP envelope type based on the SOAP controller's version attribute.
/// </summary>
public class SOAPRequestBodyModelBinder : IModelBinder
{
    #region Private Fields
    /// <summary>
    /// Keyed by envelope type; each entry holds that envelope's metadata and the body-source binder
    /// the provider built for it.
    /// </summary>
    protected Dictionary<Type, (ModelMetadata, IModelBinder)> _binders;
    /// <summary>
    /// Metadata and binder for SOAPRequestBody; only the metadata is used, to validate the
    /// unwrapped body.
    /// </summary>
    protected (ModelMetadata, IModelBinder) _target;
    /// <summary>
    /// Reflection handle on the private required flag of DefaultModelMetadata; when it is null, the
    /// flag is left as it is.
    /// </summary>
    protected static System.Reflection.FieldInfo? isRequiredFieldInfo = typeof(Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DefaultModelMetadata).GetField("_isRequired", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); 
    #endregion Private Fields

    #region Constructors
    public SOAPRequestBodyModelBinder(Dictionary<Type, (ModelMetadata, IModelBinder)> binders, (ModelMetadata, IModelBinder) target)
    {
        _binders = binders;
        _target = target;
    }
    #endregion Constructors

    #region Public Methods

    public async Task BindModelAsync(ModelBindingContext bindingContext)
    {
        var attribute = bindingContext.ActionContext.ActionDescriptor.EndpointMetadata.OfType<QlmWebService.SOAPControllerAttribute>().FirstOrDefault();
        // An action without SOAPControllerAttribute gets a failed result instead of an exception.
        if (attribute is null)
        {
            bindingContext.Result = ModelBindingResult.Failed();
            return;
        }
        // Every version other than v1_1 is read as a SOAP 1.2 envelope.
        Type type = attribute.SOAPVersion == SOAPVersion.v1_1 ? typeof(SOAP1_1RequestEnvelope) : typeof(SOAP1_2RequestEnvelope);
        var (modelMetadata, modelBinder) = _binders[type];

        // Create a new binding context for the body model
        var bodyBindingContext = DefaultModelBindingContext.CreateBindingContext(
            bindingContext.ActionContext,
            bindingContext.ValueProvider,
            modelMetadata,
            null,
            bindingContext.ModelName);

        // Set the model to the result
        await modelBinder.BindModelAsync(bodyBindingContext);
        var bindedModelResult = bodyBindingContext.Result;
        // Nothing was bound, which an empty body allows. If the action carries
        // PayloadRequiredAttribute, the parameter metadata's required flag is then set to false
        // through reflection.
        if (bindedModelResult.IsModelSet == false && bindedModelResult.Model == null)
        {
            var requiredAttribute = bindingContext.ActionContext.ActionDescriptor.EndpointMetadata.OfType<SOAP.Mvc.Filters.PayloadRequiredAttribute>().FirstOrDefault();
            if (requiredAttribute is not null && isRequiredFieldInfo is not null)
            {
                isRequiredFieldInfo.SetValue(bindingContext.ModelMetadata, false);
            }
        }
        // Passes on the envelope binder's result as is; it is replaced below only when a model was
        // bound.
        bindingContext.Result = bodyBindingContext.Result;
        if (bindedModelResult.IsModelSet && bindedModelResult.Model is not null)
        {
            // The bound envelope is reduced to its Body. This gives null if the envelope has no
            // Body or is not a SOAPRequestEnvelope.
            var bodyModel = (bindedModelResult.Model as SOAP.Model.SOAPRequestEnvelope)?.Body;
            bindingContext.Result = ModelBindingResult.Success(bodyModel);
            if (bodyModel is not null)
            {
                var validationState = bindingContext.ValidationState;
                var validationEntry = new Microsoft.AspNetCore.Mvc.ModelBinding.Validation.ValidationStateEntry()
                {
                    Metadata = _target.Item1
                };
                // Validation then runs against SOAPRequestBody metadata rather than the
                // envelope's.
                validationState.Add(bodyModel, validationEntry);
            }
        }
        return;
    }
    #endregion Public Methods
}
